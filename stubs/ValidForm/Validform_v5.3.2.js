/*
 * Stand-in for the "Validform" jQuery form-validation plugin (v5.3.2), written from the calls the
 * admin views make; it is not the original plugin's code and only covers what those views use.
 *
 *   $('#frm').Validform({
 *       btnSubmit: '[func=btnSave]',  // button(s) that submit the form (looked up in the form first)
 *       tiptype: 4,                   // 1 = message in iDialog.alert, anything else = next to the field
 *       label: '.label',              // selector of a field's label, used for the default "请填写…" text
 *       showAllError: false,          // false: stop at the first invalid field
 *       postonce: true,               // after a successful post the form is not posted again
 *       ajaxPost: true,               // post form.serialize() to the form's action, then callback(data)
 *       beforeSubmit: function (curform) { return false; },  // false stops the built-in post
 *       callback: function (data) {}
 *   });
 *
 * Fields: datatype ("*" required, "n" number, "s" no special chars, "e" email, "m" mobile,
 * "url", "p" postcode, length forms like "*2-50" / "n1-5", "/regex/", alternatives joined by
 * "|"), nullmsg, errormsg, ignore="ignore" (empty value allowed).
 */
(function ($) {
    'use strict';

    var rules = {
        '*': /^[\s\S]*$/,
        n: /^\d+$/,
        s: /^[\u4E00-\u9FA5\uF900-\uFA2D\w.\s]+$/,
        e: /^[\w.+-]+@[\w-]+(\.[\w-]+)+$/,
        m: /^1\d{10}$/,
        url: /^(https?|ftp):\/\/[^\s]+$/i,
        p: /^\d{6}$/
    };
    var ruleMsgs = {
        '*': '格式不正确',
        n: '请填写数字',
        s: '不能输入特殊字符',
        e: '邮箱地址格式不对',
        m: '手机号码格式不对',
        url: '网址格式不对',
        p: '邮政编码格式不对'
    };

    // Tests one datatype alternative; returns '' when valid, else a default message.
    function testType(type, val) {
        if (type.length > 1 && type.charAt(0) === '/' && type.lastIndexOf('/') > 0) {
            var end = type.lastIndexOf('/');
            try {
                return new RegExp(type.substring(1, end), type.substring(end + 1)).test(val) ? '' : '格式不正确';
            } catch (e) {
                return '';
            }
        }
        var m = /^(\*|n|s|e|m|url|p)(?:(\d+)(?:-(\d+))?)?$/.exec(type);
        if (!m) {
            return ''; // unknown datatype: accept
        }
        var name = m[1];
        if (!rules[name].test(val)) {
            return ruleMsgs[name];
        }
        if (m[2]) {
            var min = parseInt(m[2], 10);
            var max = m[3] ? parseInt(m[3], 10) : null;
            if (val.length < min || (max !== null && val.length > max)) {
                return max === null ? '至少' + min + '个字符' : '请填写' + min + '到' + max + '位字符';
            }
        }
        return '';
    }

    function fieldGroup($form, $f) {
        var type = ($f.attr('type') || '').toLowerCase();
        if ((type === 'checkbox' || type === 'radio') && $f.attr('name')) {
            return $form.find('input[name="' + $f.attr('name').replace(/"/g, '\\"') + '"]');
        }
        return $f;
    }

    function fieldValue($form, $f) {
        var $group = fieldGroup($form, $f);
        if ($group.is(':checkbox, :radio')) {
            return $group.filter(':checked').map(function () { return this.value; }).get().join(',');
        }
        var v = $f.val();
        return $.trim(Array.isArray(v) ? v.join(',') : (v == null ? '' : String(v)));
    }

    function labelText($f, labelSel) {
        if (!labelSel) {
            return '';
        }
        var $scope = $f.closest('.form-group');
        if (!$scope.length) {
            $scope = $f.parent();
        }
        return $.trim($scope.find(labelSel).first().text()).replace(/[*＊:：\s]/g, '');
    }

    function tipFor($form, $f) {
        var $last = fieldGroup($form, $f).last();
        var $tip = $last.siblings('.Validform_checktip').first();
        if (!$tip.length) {
            $tip = $('<span class="Validform_checktip"></span>').insertAfter($last);
        }
        return $tip;
    }

    $.fn.Validform = function (options) {
        var opts = $.extend({
            btnSubmit: null,
            tiptype: 4,
            label: null,
            showAllError: false,
            postonce: false,
            ajaxPost: false,
            beforeSubmit: null,
            callback: null
        }, options);
        var api = null;

        this.filter('form').add(this.not('form').find('form')).each(function () {
            var $form = $(this);
            var posting = false;
            var posted = false;

            // popup: show the message in a dialog (tiptype 1, on submit only).
            function showTip($f, msg, popup) {
                var bad = !!msg;
                fieldGroup($form, $f).toggleClass('Validform_error', bad);
                if (opts.tiptype === 1) {
                    if (bad && popup && window.iDialog) {
                        window.iDialog.alert(msg);
                    }
                    return;
                }
                var $tip = tipFor($form, $f);
                $tip.text(bad ? msg : '')
                    .toggleClass('Validform_wrong', bad)
                    .toggleClass('Validform_right', !bad);
            }

            // Returns '' when the field is valid, else the message to show.
            function checkField($f) {
                var dt = $.trim($f.attr('datatype') || '');
                if (!dt || $f.is(':disabled')) {
                    return '';
                }
                var val = fieldValue($form, $f);
                if (val === '') {
                    if ($f.is('[ignore]')) {
                        return '';
                    }
                    if ($f.attr('nullmsg')) {
                        return $f.attr('nullmsg');
                    }
                    var text = labelText($f, opts.label);
                    var verb = $f.is('select, :checkbox, :radio') ? '请选择' : '请填写';
                    return text ? verb + text : (verb === '请选择' ? '请选择此项' : '此项不能为空');
                }
                var types = dt.charAt(0) === '/' ? [dt] : dt.split('|');
                var firstMsg = '';
                for (var i = 0; i < types.length; i++) {
                    var msg = testType($.trim(types[i]), val);
                    if (!msg) {
                        return '';
                    }
                    firstMsg = firstMsg || msg;
                }
                return $f.attr('errormsg') || firstMsg;
            }

            function checkAll() {
                var ok = true;
                var seen = {};
                $form.find('[datatype]').each(function () {
                    var $f = $(this);
                    var key = $f.is(':checkbox, :radio') ? 'g:' + $f.attr('name') : null;
                    if (key) {
                        if (seen[key]) {
                            return true;
                        }
                        seen[key] = true;
                    }
                    var msg = checkField($f);
                    showTip($f, msg, ok);
                    if (msg) {
                        if (ok) {
                            $f.trigger('focus');
                        }
                        ok = false;
                        if (!opts.showAllError) {
                            return false;
                        }
                    }
                    return true;
                });
                return ok;
            }

            function submit() {
                if (posting || (opts.postonce && posted)) {
                    return false;
                }
                if (!checkAll()) {
                    return false;
                }
                if (typeof opts.beforeSubmit === 'function' && opts.beforeSubmit($form) === false) {
                    return false;
                }
                if (opts.ajaxPost) {
                    posting = true;
                    $.ajax({
                        url: $form.attr('action') || window.location.href,
                        type: $form.attr('method') || 'POST',
                        data: $form.serialize(),
                        dataType: 'json'
                    }).done(function (data) {
                        if (!(data && data.IsError)) {
                            posted = true;
                        }
                        if (typeof opts.callback === 'function') {
                            opts.callback(data);
                        }
                    }).fail(function (xhr) {
                        var data = { IsError: true, Code: xhr.status, Message: '请求失败（' + (xhr.status || 'error') + '）' };
                        if (typeof opts.callback === 'function') {
                            opts.callback(data);
                        } else if (window.iDialog) {
                            window.iDialog.alert(data.Message);
                        }
                    }).always(function () {
                        posting = false;
                    });
                    return false;
                }
                if (typeof opts.callback === 'function' && opts.callback($form) === false) {
                    return false;
                }
                posted = true;
                $form[0].submit(); // native submit: does not fire the submit handler again
                return false;
            }

            $form.off('.validform')
                .on('submit.validform', function (e) {
                    e.preventDefault();
                    submit();
                })
                .on('blur.validform', '[datatype]', function () {
                    var $f = $(this);
                    showTip($f, checkField($f));
                })
                .on('change.validform', ':checkbox, :radio, select', function () {
                    // A checkbox/radio group carries datatype on one of its inputs.
                    var $f = fieldGroup($form, $(this)).filter('[datatype]').first();
                    if ($f.length) {
                        showTip($f, checkField($f));
                    }
                });

            if (opts.btnSubmit) {
                var $btn = $form.find(opts.btnSubmit);
                if (!$btn.length) {
                    $btn = $(opts.btnSubmit);
                }
                $btn.off('click.validform').on('click.validform', function (e) {
                    e.preventDefault();
                    submit();
                });
            }

            api = api || {
                check: function () { return checkAll(); },
                submitForm: function () { submit(); },
                resetStatus: function () { posted = false; posting = false; },
                resetForm: function () {
                    $form[0].reset();
                    $form.find('.Validform_checktip').text('').removeClass('Validform_wrong Validform_right');
                    $form.find('.Validform_error').removeClass('Validform_error');
                }
            };
        });
        return api;
    };
})(jQuery);
