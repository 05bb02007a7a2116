/*
 * selectTree: a dropdown tree picker over a flat list of nodes { id, pId, name }.
 *
 *   $('.selecttree').selectTree({
 *       data: [...],                    // optional; else the element's data-data attribute (JSON),
 *                                       // else data-url (GET, array or { Data: array }),
 *                                       // else the <option value data-pid> items of a <select>
 *       idKey: 'id', pIdKey: 'pId', nameKey: 'name',   // ID / ParentId / Name are also accepted
 *       placeholder: '请选择',           // or data-placeholder
 *       changeCallBack: function (arrs) {}   // arrs = [{ value, text, node }]
 *   });
 *
 * The chosen id is kept in the element itself (a <select> or <input>, hidden) or, for any other
 * element, in a hidden input named after its data-name; 'change' is triggered on it.
 */
(function ($) {
    'use strict';

    function pick(node, key, fallback) {
        if (node[key] !== undefined && node[key] !== null) {
            return node[key];
        }
        return node[fallback];
    }

    function fromSelect($sel) {
        return $sel.find('option').filter(function () { return this.value !== ''; }).map(function () {
            return { id: this.value, pId: $(this).attr('data-pid') || '', name: $(this).text() };
        }).get();
    }

    function SelectTree($el, o) {
        this.$el = $el;
        this.o = o;
        this.nodes = [];
        this.open = false;

        var isField = $el.is('select, input');
        this.$value = isField ? $el : $('<input type="hidden" />').attr('name', $el.attr('data-name') || '').appendTo($el);

        this.$box = $('<div class="select-tree"></div>');
        this.$text = $('<div class="form-control select-tree-text" tabindex="0"><span class="select-tree-label"></span><i class="fa fa-caret-down select-tree-caret"></i></div>');
        this.$panel = $('<div class="select-tree-panel"></div>');
        this.$box.append(this.$text, this.$panel);

        if (isField) {
            this.$box.insertAfter($el);
            $el.hide();
        } else {
            $el.append(this.$box);
        }

        var self = this;
        // mousedown rather than click: a blur elsewhere (e.g. a validation tip) may shift the layout
        // between mousedown and mouseup.
        this.$text.on('mousedown', function (e) {
            if (e.which === 1) {
                self.toggle();
            }
        });
        this.$text.on('keydown', function (e) {
            if (e.which === 13 || e.which === 32) {
                e.preventDefault();
                self.toggle();
            } else if (e.which === 27) {
                self.toggle(false);
            }
        });
        this.$panel.on('click', '.select-tree-switch', function (e) {
            e.stopPropagation();
            var $li = $(this).closest('li');
            $li.toggleClass('select-tree-open');
            $(this).toggleClass('fa-caret-right fa-caret-down');
        });
        this.$panel.on('click', '.select-tree-node', function () {
            self.select($(this).closest('li').attr('data-id'), true);
            self.toggle(false);
        });
        $(document).on('mousedown.selectTree', function (e) {
            if (self.open && !$.contains(self.$box[0], e.target)) {
                self.toggle(false);
            }
        });

        this.load();
    }

    SelectTree.prototype.load = function () {
        var self = this;
        var o = this.o;
        var given = o.data || this.$el.data('data');
        if (typeof given === 'string') {
            try { given = JSON.parse(given); } catch (e) { given = null; }
        }
        if (Array.isArray(given)) {
            this.setNodes(given);
        } else if (o.url || this.$el.attr('data-url')) {
            $.getJSON(o.url || this.$el.attr('data-url')).done(function (r) {
                self.setNodes(Array.isArray(r) ? r : ((r && r.Data) || []));
            });
        } else if (this.$el.is('select')) {
            this.setNodes(fromSelect(this.$el));
        } else {
            this.setNodes([]);
        }
    };

    SelectTree.prototype.setNodes = function (list) {
        var o = this.o;
        this.nodes = $.map(list || [], function (n) {
            return {
                id: String(pick(n, o.idKey, 'ID')),
                pId: String(pick(n, o.pIdKey, 'ParentId') || ''),
                name: String(pick(n, o.nameKey, 'Name') || ''),
                node: n
            };
        });
        this.render();
        var initial = this.$value.val() || this.$el.attr('data-value') || '';
        this.select(initial, false);
    };

    SelectTree.prototype.render = function () {
        var byParent = {};
        var ids = {};
        $.each(this.nodes, function (i, n) { ids[n.id] = true; });
        $.each(this.nodes, function (i, n) {
            var p = n.pId && ids[n.pId] && n.pId !== n.id ? n.pId : '';
            (byParent[p] = byParent[p] || []).push(n);
        });

        var seen = {};
        function build(pid) {
            var $ul = $('<ul></ul>');
            $.each(byParent[pid] || [], function (i, n) {
                if (seen[n.id]) {
                    return;
                }
                seen[n.id] = true;
                var $li = $('<li></li>').attr('data-id', n.id);
                var hasKids = (byParent[n.id] || []).length > 0;
                $li.append(hasKids
                    ? '<i class="fa fa-caret-right select-tree-switch"></i>'
                    : '<i class="select-tree-leaf"></i>');
                $('<a href="javascript:;" class="select-tree-node"></a>').text(n.name).appendTo($li);
                if (hasKids) {
                    $li.append(build(n.id));
                }
                $ul.append($li);
            });
            return $ul;
        }

        this.$panel.empty().append(this.nodes.length ? build('') : '<div class="select-tree-empty">没有数据</div>');
    };

    SelectTree.prototype.find = function (id) {
        for (var i = 0; i < this.nodes.length; i++) {
            if (this.nodes[i].id === String(id)) {
                return this.nodes[i];
            }
        }
        return null;
    };

    SelectTree.prototype.select = function (id, notify) {
        var n = id !== '' && id != null ? this.find(id) : null;
        var placeholder = this.o.placeholder || this.$el.attr('data-placeholder') || '请选择';
        this.$text.find('.select-tree-label').text(n ? n.name : placeholder).toggleClass('text-muted', !n);
        this.$panel.find('.select-tree-selected').removeClass('select-tree-selected');
        if (!n) {
            return;
        }
        var $li = this.$panel.find('li').filter(function () { return $(this).attr('data-id') === n.id; });
        $li.children('.select-tree-node').addClass('select-tree-selected');
        // Expand the ancestors of the chosen node.
        $li.parents('li').addClass('select-tree-open')
            .children('.select-tree-switch').removeClass('fa-caret-right').addClass('fa-caret-down');

        if (this.$value.is('select') && !this.$value.find('option').filter(function () { return this.value === n.id; }).length) {
            $('<option></option>').val(n.id).text(n.name).appendTo(this.$value);
        }
        var changed = this.$value.val() !== n.id;
        this.$value.val(n.id);
        if (notify) {
            if (changed) {
                this.$value.trigger('change');
            }
            if (typeof this.o.changeCallBack === 'function') {
                this.o.changeCallBack([{ value: n.id, text: n.name, node: n.node }]);
            }
        }
    };

    SelectTree.prototype.toggle = function (show) {
        this.open = show === undefined ? !this.open : !!show;
        this.$box.toggleClass('select-tree-active', this.open);
    };

    $.fn.selectTree = function (options) {
        var o = $.extend({ idKey: 'id', pIdKey: 'pId', nameKey: 'name', changeCallBack: null }, options);
        return this.each(function () {
            var $el = $(this);
            if (!$el.data('selectTree')) {
                $el.data('selectTree', new SelectTree($el, o));
            }
        });
    };
})(jQuery);
