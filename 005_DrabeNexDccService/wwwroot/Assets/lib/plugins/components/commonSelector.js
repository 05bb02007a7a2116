/*
 * commonSelector: a Bootstrap-modal picker (users / roles / organisations / metas ...) that pages a
 * list from an ajax URL and hands the chosen rows to a callback.
 *
 *   $('#holder').commonSelector({
 *       modelId: 'roleModal',            // id of the modal built inside #holder; show it with .modal('show')
 *       title: '请选择角色',
 *       dataUrl: '/Infrastructure/_GetRoleList',  // POST formData + { kw, pageIndex, pageSize }
 *       formData: {},
 *       modelLarge: true,                // false: normal width
 *       multiSelect: true,               // false: one row only
 *       tableClass: 'table table-striped',
 *       tableTh: ['名称', { title: '描述', width: 100 }],
 *       tableTd: ['Name', 'Desc'],       // row fields, one per column
 *       idField: 'ID', nameField: 'Name', pageSize: 10,
 *       okCallback: function (r, nodes) {},   // r = { Ids: 'id1,id2', Names: 'a,b' }, nodes = row objects
 *       cancleCallback: function () {}       // closed without choosing
 *   });
 *
 * The reply is { IsError, Message, Data: { resultList: [...], pager: { Total, PageCount } } }.
 */
(function ($) {
    'use strict';

    var defaults = {
        modelId: 'commonSelectorModal',
        title: '请选择',
        dataUrl: '',
        formData: {},
        modelLarge: true,
        multiSelect: true,
        tableClass: 'table table-striped',
        tableTh: [],
        tableTd: [],
        idField: 'ID',
        nameField: 'Name',
        pageSize: 10,
        okCallback: null,
        cancleCallback: null
    };

    function cellText(v) {
        if (v === null || v === undefined) {
            return '';
        }
        return typeof v === 'object' ? JSON.stringify(v) : String(v);
    }

    function alertMsg(msg) {
        if (window.iDialog) {
            window.iDialog.alert(msg);
        } else {
            window.alert(msg);
        }
    }

    $.fn.commonSelector = function (options) {
        var o = $.extend({}, defaults, options);
        var $holder = this.length ? this.first() : $('body');
        var state = { pageIndex: 1, pageCount: 1, total: 0, kw: '', rows: [], chosen: {}, order: [], confirmed: false, loaded: false };

        $('#' + o.modelId).remove();

        var $m = $(
            '<div class="modal fade common-selector" tabindex="-1" role="dialog">' +
            '  <div class="modal-dialog" role="document">' +
            '    <div class="modal-content">' +
            '      <div class="modal-header">' +
            '        <button type="button" class="close" data-dismiss="modal" aria-label="关闭"><span aria-hidden="true">&times;</span></button>' +
            '        <h4 class="modal-title"></h4>' +
            '      </div>' +
            '      <div class="modal-body">' +
            '        <form class="form-inline cs-search" style="margin-bottom:10px;">' +
            '          <input type="text" class="form-control input-sm cs-kw" placeholder="请输入关键字" style="width:240px;" />' +
            '          <button type="submit" class="btn btn-default btn-sm"><i class="fa fa-search"></i> 搜索</button>' +
            '          <span class="text-muted cs-chosen" style="margin-left:10px;"></span>' +
            '        </form>' +
            '        <div style="max-height:400px;overflow:auto;">' +
            '          <table><thead><tr></tr></thead><tbody></tbody></table>' +
            '        </div>' +
            '        <div class="clearfix">' +
            '          <small class="text-muted pull-left cs-info" style="line-height:30px;"></small>' +
            '          <div class="btn-group btn-group-sm pull-right">' +
            '            <button type="button" class="btn btn-default cs-prev">上一页</button>' +
            '            <button type="button" class="btn btn-default cs-next">下一页</button>' +
            '          </div>' +
            '        </div>' +
            '      </div>' +
            '      <div class="modal-footer">' +
            '        <button type="button" class="btn btn-default btn-sm" data-dismiss="modal">取消</button>' +
            '        <button type="button" class="btn btn-primary btn-sm cs-ok">确定</button>' +
            '      </div>' +
            '    </div>' +
            '  </div>' +
            '</div>');

        $m.attr('id', o.modelId);
        $m.find('.modal-title').text(o.title);
        if (o.modelLarge) {
            $m.find('.modal-dialog').addClass('modal-lg');
        }
        var $table = $m.find('table').attr('class', o.tableClass);
        var $headRow = $table.find('thead tr');
        var $body = $table.find('tbody');
        var colCount = o.tableTd.length + 1;

        var $first = $('<th width="40"></th>').appendTo($headRow);
        if (o.multiSelect) {
            $first.append('<input type="checkbox" class="cs-all" title="全选" />');
        }
        $.each(o.tableTh, function (i, th) {
            var $th = $('<th></th>').text(typeof th === 'object' && th ? (th.title || '') : cellText(th));
            if (th && th.width) {
                $th.attr('width', th.width);
            }
            $headRow.append($th);
        });

        function idOf(row) {
            return cellText(row[o.idField]);
        }

        function updateChosen() {
            $m.find('.cs-chosen').text(state.order.length ? '已选 ' + state.order.length + ' 项' : '');
            var onPage = $body.find('input.cs-pick');
            $m.find('.cs-all').prop('checked', onPage.length > 0 && onPage.filter(':checked').length === onPage.length);
        }

        function choose(row, on) {
            var id = idOf(row);
            if (on) {
                if (!o.multiSelect) {
                    state.chosen = {};
                    state.order = [];
                }
                if (!state.chosen[id]) {
                    state.order.push(id);
                }
                state.chosen[id] = row;
            } else if (state.chosen[id]) {
                delete state.chosen[id];
                state.order = $.grep(state.order, function (x) { return x !== id; });
            }
        }

        function message(text) {
            $body.html('<tr><td colspan="' + colCount + '" class="text-center text-muted"></td></tr>');
            $body.find('td').html(text);
        }

        function render() {
            $body.empty();
            if (!state.rows.length) {
                message('没有数据');
            }
            $.each(state.rows, function (i, row) {
                var id = idOf(row);
                var $tr = $('<tr style="cursor:pointer;"></tr>').data('row', row);
                var $pick = $('<input class="cs-pick" />')
                    .attr('type', o.multiSelect ? 'checkbox' : 'radio')
                    .attr('name', o.modelId + '_pick')
                    .val(id)
                    .prop('checked', !!state.chosen[id]);
                $('<td></td>').append($pick).appendTo($tr);
                $.each(o.tableTd, function (j, field) {
                    $('<td></td>').text(cellText(row[field])).appendTo($tr);
                });
                $body.append($tr);
            });
            $m.find('.cs-info').text('共 ' + state.total + ' 条，第 ' + state.pageIndex + ' / ' + Math.max(state.pageCount, 1) + ' 页');
            $m.find('.cs-prev').prop('disabled', state.pageIndex <= 1);
            $m.find('.cs-next').prop('disabled', state.pageIndex >= state.pageCount);
            updateChosen();
        }

        function load(pageIndex) {
            state.loaded = true;
            message('<i class="fa fa-spinner fa-spin"></i> 加载中...');
            var data = $.extend({}, o.formData, { kw: state.kw, pageIndex: pageIndex, pageSize: o.pageSize });
            $.ajax({ url: o.dataUrl, type: 'POST', data: data, dataType: 'json' })
                .done(function (r) {
                    if (!r || r.IsError) {
                        message('');
                        $body.find('td').text((r && r.Message) || '加载失败');
                        return;
                    }
                    var d = r.Data || {};
                    var list = Array.isArray(d) ? d : (d.resultList || d.List || []);
                    var pager = d.pager || d.Pager || {};
                    state.rows = list;
                    state.pageIndex = pageIndex;
                    state.total = pager.Total != null ? pager.Total : list.length;
                    state.pageCount = pager.PageCount != null ? pager.PageCount : 1;
                    render();
                })
                .fail(function (xhr) {
                    message('');
                    $body.find('td').text('加载失败（' + (xhr.status || 'error') + '）');
                });
        }

        $m.on('submit', '.cs-search', function (e) {
            e.preventDefault();
            state.kw = $.trim($m.find('.cs-kw').val());
            load(1);
        });
        $m.on('click', '.cs-prev', function () {
            if (state.pageIndex > 1) {
                load(state.pageIndex - 1);
            }
        });
        $m.on('click', '.cs-next', function () {
            if (state.pageIndex < state.pageCount) {
                load(state.pageIndex + 1);
            }
        });
        $m.on('change', 'input.cs-pick', function () {
            choose($(this).closest('tr').data('row'), this.checked);
            updateChosen();
        });
        $m.on('click', 'tbody tr', function (e) {
            if ($(e.target).is('input')) {
                return;
            }
            var $pick = $(this).find('input.cs-pick');
            if ($pick.length) {
                $pick.prop('checked', o.multiSelect ? !$pick.prop('checked') : true).trigger('change');
            }
        });
        $m.on('change', '.cs-all', function () {
            var on = this.checked;
            $body.find('input.cs-pick').each(function () {
                this.checked = on;
                choose($(this).closest('tr').data('row'), on);
            });
            updateChosen();
        });
        $m.on('click', '.cs-ok', function () {
            if (!state.order.length) {
                alertMsg('请至少选择一项');
                return;
            }
            var nodes = $.map(state.order, function (id) { return state.chosen[id]; });
            var r = {
                Ids: state.order.join(','),
                Names: $.map(nodes, function (n) { return cellText(n[o.nameField]); }).join(',')
            };
            state.confirmed = true;
            $m.modal('hide');
            if (typeof o.okCallback === 'function') {
                o.okCallback(r, nodes);
            }
        });
        $m.on('show.bs.modal', function (e) {
            if (e.target !== this) {
                return;
            }
            state.confirmed = false;
            if (!state.loaded) {
                load(1);
            }
        });
        $m.on('hidden.bs.modal', function (e) {
            if (e.target !== this) {
                return;
            }
            if (!state.confirmed && typeof o.cancleCallback === 'function') {
                o.cancleCallback();
            }
        });

        $holder.append($m);
        return this;
    };
})(jQuery);
