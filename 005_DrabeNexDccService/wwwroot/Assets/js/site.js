/*
 * Page-level helpers shared by the admin views (loaded by _SimpleLayout after bootstrap.min.js):
 *   iDialog.alert(textOrOptions) / iDialog.confirm(options) -> { on(fn) }   Bootstrap modal dialogs
 *   richAjax(data, url, confirm, showSuccess, showError).Do(ele, callbackOrUrl)   guarded ajax post
 *   selector($checkboxes).eventWith($selectAll)                            select-all checkbox
 *   resetForm($form)                                                       clears a search form
 * Server replies are PascalCase JSON: { IsError, Code, Message, Data }.
 */
(function (window, $) {
    'use strict';

    /* ---------------------------------------------------------------- iDialog */

    var iDialog = (function () {
        var tpl =
            '<div class="modal fade idialog" tabindex="-1" role="dialog">' +
            '  <div class="modal-dialog modal-sm" role="document">' +
            '    <div class="modal-content">' +
            '      <div class="modal-header">' +
            '        <button type="button" class="close" data-dismiss="modal" aria-label="关闭"><span aria-hidden="true">&times;</span></button>' +
            '        <h4 class="modal-title"></h4>' +
            '      </div>' +
            '      <div class="modal-body" style="white-space:pre-wrap;word-break:break-all;"></div>' +
            '      <div class="modal-footer"></div>' +
            '    </div>' +
            '  </div>' +
            '</div>';

        function normalize(opts) {
            if (opts === null || typeof opts !== 'object') {
                opts = { message: opts };
            }
            return opts;
        }

        function open(opts, isConfirm) {
            opts = normalize(opts);
            var handlers = [];
            var closed = false;
            var result = !isConfirm;
            var $m = $(tpl);

            $m.find('.modal-title').text(opts.title || (isConfirm ? '确认' : '提示'));
            $m.find('.modal-body').text(opts.message == null ? '' : String(opts.message));

            var $footer = $m.find('.modal-footer');
            if (isConfirm) {
                $('<button type="button" class="btn btn-default btn-sm"></button>')
                    .text(opts.cancelText || '取消')
                    .attr('data-dismiss', 'modal')
                    .appendTo($footer);
            }
            $('<button type="button" class="btn btn-primary btn-sm" data-role="ok"></button>')
                .text(opts.okText || '确定')
                .on('click', function () {
                    result = true;
                    $m.modal('hide');
                })
                .appendTo($footer);

            // Stack above any modal already open (e.g. a picker dialog).
            var depth = $('.modal.in').length;
            $m.css('z-index', 1050 + depth * 20);
            $m.on('shown.bs.modal', function () {
                $('.modal-backdrop').last().css('z-index', 1049 + depth * 20);
                $m.find('[data-role=ok]').trigger('focus');
            });
            $m.on('hidden.bs.modal', function () {
                closed = true;
                $m.remove();
                if ($('.modal.in').length) {
                    $('body').addClass('modal-open');
                }
                var ok = isConfirm ? result : true;
                for (var i = 0; i < handlers.length; i++) {
                    handlers[i].call(null, ok);
                }
            });

            $m.appendTo('body').modal({ show: true, backdrop: isConfirm ? 'static' : true });

            var api = {
                on: function (fn) {
                    if (typeof fn === 'function') {
                        if (closed) {
                            fn.call(null, isConfirm ? result : true);
                        } else {
                            handlers.push(fn);
                        }
                    }
                    return api;
                },
                close: function () {
                    $m.modal('hide');
                    return api;
                }
            };
            return api;
        }

        return {
            alert: function (opts) { return open(opts, false); },
            confirm: function (opts) { return open(opts, true); }
        };
    })();

    /* --------------------------------------------------------------- richAjax */

    function setBusy($ele, busy) {
        $ele.each(function () {
            var $e = $(this);
            if (busy) {
                $e.data('richAjaxBusy', true);
                if ($e.is('button, input, select, textarea')) {
                    $e.data('richAjaxWasDisabled', $e.prop('disabled'));
                    $e.prop('disabled', true);
                }
                $e.addClass('disabled').attr('aria-busy', 'true');
            } else {
                $e.removeData('richAjaxBusy');
                if ($e.is('button, input, select, textarea')) {
                    $e.prop('disabled', !!$e.data('richAjaxWasDisabled'));
                    $e.removeData('richAjaxWasDisabled');
                }
                $e.removeClass('disabled').removeAttr('aria-busy');
            }
        });
    }

    function richAjax(data, url, confirm, showSuccess, showError) {
        return {
            Do: function (ele, callback) {
                var $ele = ele ? $(ele) : $();
                if ($ele.data('richAjaxBusy')) {
                    return;
                }

                function finish(r) {
                    if (typeof callback === 'function') {
                        callback(r);
                    } else if (typeof callback === 'string' && callback) {
                        window.location.href = callback;
                    }
                }

                function run() {
                    setBusy($ele, true);
                    $.ajax({ url: url, type: 'POST', data: data, dataType: 'json' })
                        .done(function (r) {
                            setBusy($ele, false);
                            if (r && typeof r === 'object' && !r.IsError) {
                                if (showSuccess && r.Message) {
                                    iDialog.alert(r.Message).on(function () { finish(r); });
                                } else {
                                    finish(r);
                                }
                            } else if (showError) {
                                iDialog.alert((r && r.Message) || '操作失败');
                            }
                        })
                        .fail(function (xhr, status) {
                            setBusy($ele, false);
                            if (showError) {
                                iDialog.alert(status === 'parsererror'
                                    ? '服务器返回的数据无法识别，请刷新页面后重试'
                                    : '请求失败（' + (xhr.status || status) + '）');
                            }
                        });
                }

                if (confirm) {
                    iDialog.confirm({ message: '确认要执行此操作吗？' }).on(function (ok) {
                        if (ok) {
                            run();
                        }
                    });
                } else {
                    run();
                }
            }
        };
    }

    /* --------------------------------------------------------------- selector */

    function selector($items) {
        $items = $($items);
        var $all = $();

        function sync() {
            var total = $items.length;
            var checked = $items.filter(':checked').length;
            $all.prop('checked', total > 0 && checked === total);
            $all.prop('indeterminate', checked > 0 && checked < total);
        }

        $items.on('change.selector', sync);

        var api = {
            // Binds a "select all" checkbox: checking it checks every item, unchecking clears them.
            eventWith: function ($selectAll) {
                $all = $($selectAll);
                $all.off('change.selector').on('change.selector', function () {
                    $items.prop('checked', this.checked);
                    sync();
                });
                sync();
                return api;
            },
            selectAll: function () { $items.prop('checked', true); sync(); return api; },
            clear: function () { $items.prop('checked', false); sync(); return api; },
            invert: function () {
                $items.each(function () { this.checked = !this.checked; });
                sync();
                return api;
            },
            // Values of the checked items.
            values: function () {
                return $items.filter(':checked').map(function () { return this.value; }).get();
            }
        };
        return api;
    }

    /* -------------------------------------------------------------- resetForm */

    // Clears the visible fields of a (search) form; hidden fields are left alone except pageIndex.
    function resetForm($form) {
        $form = $($form);
        $form.find('input, select, textarea').each(function () {
            var $f = $(this);
            var type = (this.type || '').toLowerCase();
            if (type === 'hidden') {
                if (this.name === 'pageIndex') {
                    $f.val('1');
                }
            } else if (type === 'checkbox' || type === 'radio') {
                this.checked = false;
            } else if (this.tagName === 'SELECT') {
                this.selectedIndex = 0;
            } else if (type !== 'button' && type !== 'submit' && type !== 'reset' && type !== 'file') {
                $f.val('');
            }
        });
        return $form;
    }

    window.iDialog = iDialog;
    window.richAjax = richAjax;
    window.selector = selector;
    window.resetForm = resetForm;
})(window, jQuery);
