/*
 * Renders the HMessage inbox page: it picks a simple layout, supplies a head section of flexbox
 * styles, and writes a three-column shell made of a filter list with counters, a topic list and a
 * message pane with a send form. It then writes a jQuery script that fills that shell through AJAX
 * posts. The server side runs once per request and contributes only the endpoint paths and the
 * current user id to the script. Everything else happens in the browser, where two state objects,
 * topics and currentTopic, hold the active filter, the paging and the loaded lists. Choosing a
 * filter clears both panes and reloads the topics, and clicking a topic clears the message pane
 * and loads its first page. Read, mark and unmark calls post to the server and then reload page
 * one of the messages.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Localization;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    /// <summary>
    /// Razor page typed to SusisiterModel, so Model is that type inside ExecuteAsync. The
    /// identifier attribute binds the class to the Index view path under HMessage.
    /// CreateNewOnMetadataUpdate makes a metadata update build a fresh type rather than patch this
    /// one.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/HMessage/Index.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_HMessage_Index : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.HMessage.SusisiterModel>
    {
        #line hidden
        public Views_HMessage_Index()
        {
        }
        /// <summary>
        /// Shared immutable attribute that is added to the form element. Its value is an
        /// HtmlString, so it is written as is without encoding, and the rendered form carries an
        /// action attribute with an empty value.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("action", new global::Microsoft.AspNetCore.Html.HtmlString(""), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0169
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        /// <summary>
        /// Context of the tag helper element being processed. Begin sets it, the helpers are added
        /// to it and run against it, and End swaps it back to whatever context encloses the
        /// element.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Created on first use, so a render that never reaches a tag helper never allocates it. It
        /// is handed the page's own start and end writing-scope methods, so a helper's child
        /// content is buffered until the helpers decide what to write rather than going straight to
        /// the output.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager;
        /// <summary>
        /// Runs each helper attached to an execution context against that context; one instance
        /// serves every tag helper element on this page.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Helper instances are made by CreateTagHelper during each render, so nothing held in
        /// these fields carries over between requests.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the page in one pass: the layout choice and head section first, then the markup
        /// literals, then the form element through its tag helpers, and finally the script. The
        /// only awaited work is the tag helper run, so the order of the Write calls is the order of
        /// the output, and the result becomes the layout's body.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The layout is applied after this page finishes. It receives this output as its body
            // and the HeadContent section defined below. A section that is defined but never
            // rendered by the layout makes the view engine throw.
            Layout = "~/Views/Shared/_SimpleLayout.cshtml";
            // The lambda is stored here, not run. It writes the style block only when the layout
            // asks for HeadContent, at that spot in the layout's output.
            DefineSection("HeadContent", async() => {
                // Every display:flex and flex property is paired with its older prefixed forms.
                // The .layout height multiplies a --vh custom property, falling back to 1vh, by
                // 100. A script that sets --vh can therefore correct the viewport height; without
                // one, the layout is simply 100vh tall.
                WriteLiteral(@"

    <style type=""text/css"">

        .layout {
            height: -webkit-calc(var(--vh,1vh) * 100);
            height: -moz-calc(var(--vh,1vh) * 100);
            height: calc(var(--vh,1vh) * 100);
            display: -webkit-box;
            display: -webkit-flex;
            display: -moz-box;
            display: -ms-flexbox;
            display: flex
        }

            .layout .content {
                display: -webkit-box;
                display: -webkit-flex;
                display: -moz-box;
                display: -ms-flexbox;
                display: flex;
                -webkit-box-flex: 1;
                -webkit-flex: 1;
                -moz-box-flex: 1;
                -ms-flex: 1;
                flex: 1
            }

                .layout .content .sidebar-group {
                    display: -webkit-box;
                    display: -webkit-flex;
                    display: -moz-box;
                    display: -ms-flexbox;
          ");
                WriteLiteral(@"          display: flex;
                    -webkit-box-orient: vertical;
                    -webkit-box-direction: normal;
                    -webkit-flex-direction: column;
                    -moz-box-orient: vertical;
                    -moz-box-direction: normal;
                    -ms-flex-direction: column;
                    flex-direction: column
                }

                    .layout .content .sidebar-group .sidebar {
                        margin-right: 30px;
                        background: #fff;
                        -webkit-border-radius: 5px;
                        -moz-border-radius: 5px;
                        border-radius: 5px;
                        overflow: hidden;
                        width: 330px;
                        display: -webkit-box;
                        display: -webkit-flex;
                        display: -moz-box;
                        display: -ms-flexbox;
                        display: flex;
                        -webki");
                WriteLiteral(@"t-box-orient: vertical;
                        -webkit-box-direction: normal;
                        -webkit-flex-direction: column;
                        -moz-box-orient: vertical;
                        -moz-box-direction: normal;
                        -ms-flex-direction: column;
                        flex-direction: column;
                        -webkit-box-flex: 1;
                        -webkit-flex: 1;
                        -moz-box-flex: 1;
                        -ms-flex: 1;
                        flex: 1
                    }

                        .layout .content .sidebar-group .sidebar:not(.active) {
                            display: none
                        }

                        .layout .content .sidebar-group .sidebar > header {
                            display: -webkit-box;
                            display: -webkit-flex;
                            display: -moz-box;
                            display: -ms-flexbox;
                    ");
                WriteLiteral(@"        display: flex;
                            -webkit-box-align: center;
                            -webkit-align-items: center;
                            -moz-box-align: center;
                            -ms-flex-align: center;
                            align-items: center;
                            -webkit-box-pack: justify;
                            -webkit-justify-content: space-between;
                            -moz-box-pack: justify;
                            -ms-flex-pack: justify;
                            justify-content: space-between;
                            padding: 20px;
                            height: 80px;
                            font-weight: 700;
                            -webkit-border-radius: 0;
                            -moz-border-radius: 0;
                            border-radius: 0
                        }

                            .layout .content .sidebar-group .sidebar > header > span {
                                fo");
                WriteLiteral(@"nt-size: 22px
                            }

                            .layout .content .sidebar-group .sidebar > header ul {
                                margin-bottom: 0
                            }

                                .layout .content .sidebar-group .sidebar > header ul li {
                                    margin-bottom: 0
                                }

                        .layout .content .sidebar-group .sidebar > form {
                            padding: 10px 20px
                        }

                            .layout .content .sidebar-group .sidebar > form input[type=text] {
                                -webkit-border-radius: 5px;
                                -moz-border-radius: 5px;
                                border-radius: 5px;
                                border: none;
                                height: auto;
                                padding: 10px 15px;
                                background-color: #ebebeb
 ");
                WriteLiteral(@"                           }

                                .layout .content .sidebar-group .sidebar > form input[type=text]:focus {
                                    -webkit-box-shadow: none;
                                    -moz-box-shadow: none;
                                    box-shadow: none
                                }

                        .layout .content .sidebar-group .sidebar .sidebar-body {
                            -webkit-box-flex: 1;
                            -webkit-flex: 1;
                            -moz-box-flex: 1;
                            -ms-flex: 1;
                            flex: 1;
                            overflow: auto
                        }

                        .layout .content .sidebar-group .sidebar .list-group-item {
                            padding: 20px;
                            display: -webkit-box;
                            display: -webkit-flex;
                            display: -moz-box;
              ");
                // Each list item gets a 5px stripe along its left edge through a :before element
                // at opacity 0. The open-chat class raises it to 1 and also bolds and darkens the
                // preview text. The stripe is absolutely positioned, so it anchors to the nearest
                // positioned ancestor.
                WriteLiteral(@"              display: -ms-flexbox;
                            display: flex;
                            cursor: pointer
                        }

                            .layout .content .sidebar-group .sidebar .list-group-item:before {
                                content: '';
                                position: absolute;
                                display: block;
                                width: 5px;
                                background-color: #3db16b;
                                opacity: 0;
                                top: 0;
                                bottom: 0;
                                left: 0
                            }

                            .layout .content .sidebar-group .sidebar .list-group-item.open-chat:before {
                                opacity: 1
                            }

                            .layout .content .sidebar-group .sidebar .list-group-item.open-chat .users-list-body p {
               ");
                WriteLiteral(@"                 font-weight: 600;
                                color: #646464
                            }

                            .layout .content .sidebar-group .sidebar .list-group-item figure {
                                margin-right: 1rem
                            }

                            .layout .content .sidebar-group .sidebar .list-group-item .users-list-body {
                                -webkit-box-flex: 1;
                                -webkit-flex: 1;
                                -moz-box-flex: 1;
                                -ms-flex: 1;
                                flex: 1;
                                position: relative;
                                min-width: 0;
                                display: -webkit-box;
                                display: -webkit-flex;
                                display: -moz-box;
                                display: -ms-flexbox;
                                display: flex;
           ");
                WriteLiteral(@"                     -webkit-box-orient: vertical;
                                -webkit-box-direction: normal;
                                -webkit-flex-direction: column;
                                -moz-box-orient: vertical;
                                -moz-box-direction: normal;
                                -ms-flex-direction: column;
                                flex-direction: column
                            }

                                .layout .content .sidebar-group .sidebar .list-group-item .users-list-body h5 {
                                    white-space: nowrap;
                                    -o-text-overflow: ellipsis;
                                    text-overflow: ellipsis;
                                    overflow: hidden;
                                    font-size: 16px;
                                    font-weight: 600;
                                    margin-bottom: .2rem;
                                    line-height: 1
");
                WriteLiteral(@"                                }

                                .layout .content .sidebar-group .sidebar .list-group-item .users-list-body p {
                                    white-space: nowrap;
                                    -o-text-overflow: ellipsis;
                                    text-overflow: ellipsis;
                                    overflow: hidden;
                                    margin-bottom: 0;
                                    color: #969696
                                }

                                .layout .content .sidebar-group .sidebar .list-group-item .users-list-body .users-list-action {
                                    position: absolute;
                                    right: 0;
                                    top: 0;
                                    background: #fff;
                                    -webkit-box-shadow: -8px 1px 10px 5px #fff;
                                    -moz-box-shadow: -8px 1px 10px 5px #fff;
");
                // The action box sits over the right end of the row text, and its white shadow
                // fades the text beneath it. Boxes with action-toggle stay hidden until their row
                // is hovered.
                WriteLiteral(@"                                    box-shadow: -8px 1px 10px 5px #fff;
                                    bottom: 0;
                                    padding: 0 5px
                                }

                                    .layout .content .sidebar-group .sidebar .list-group-item .users-list-body .users-list-action [data-toggle=dropdown] i {
                                        font-size: 18px
                                    }

                                    .layout .content .sidebar-group .sidebar .list-group-item .users-list-body .users-list-action .new-message-count {
                                        width: 23px;
                                        display: -webkit-box;
                                        display: -webkit-flex;
                                        display: -moz-box;
                                        display: -ms-flexbox;
                                        display: flex;
                                        -web");
                WriteLiteral(@"kit-box-align: center;
                                        -webkit-align-items: center;
                                        -moz-box-align: center;
                                        -ms-flex-align: center;
                                        align-items: center;
                                        -webkit-box-pack: center;
                                        -webkit-justify-content: center;
                                        -moz-box-pack: center;
                                        -ms-flex-pack: center;
                                        justify-content: center;
                                        line-height: 0;
                                        font-size: 13px;
                                        height: 23px;
                                        background-color: #3db16b;
                                        color: #fff;
                                        -webkit-border-radius: 50%;
                                        -m");
                WriteLiteral(@"oz-border-radius: 50%;
                                        border-radius: 50%
                                    }

                                    .layout .content .sidebar-group .sidebar .list-group-item .users-list-body .users-list-action.action-toggle {
                                        display: none
                                    }

                            .layout .content .sidebar-group .sidebar .list-group-item:hover .users-list-action.action-toggle {
                                display: block
                            }

                .layout .content .chat {
                    -webkit-box-flex: 1;
                    -webkit-flex: 1;
                    -moz-box-flex: 1;
                    -ms-flex: 1;
                    flex: 1;
                    display: -webkit-box;
                    display: -webkit-flex;
                    display: -moz-box;
                    display: -ms-flexbox;
                    display: flex;
                ");
                WriteLiteral(@"    -webkit-box-orient: vertical;
                    -webkit-box-direction: normal;
                    -webkit-flex-direction: column;
                    -moz-box-orient: vertical;
                    -moz-box-direction: normal;
                    -ms-flex-direction: column;
                    flex-direction: column
                }

                    .layout .content .chat .chat-header {
                        display: -webkit-box;
                        display: -webkit-flex;
                        display: -moz-box;
                        display: -ms-flexbox;
                        display: flex;
                        -webkit-box-pack: justify;
                        -webkit-justify-content: space-between;
                        -moz-box-pack: justify;
                        -ms-flex-pack: justify;
                        justify-content: space-between;
                        border-bottom: 2px solid #e1e1e1;
                        padding-bottom: 20px
           ");
                WriteLiteral(@"         }

                        .layout .content .chat .chat-header .chat-header-user {
                            display: -webkit-box;
                            display: -webkit-flex;
                            display: -moz-box;
                            display: -ms-flexbox;
                            display: flex;
                            -webkit-box-align: center;
                            -webkit-align-items: center;
                            -moz-box-align: center;
                            -ms-flex-align: center;
                            align-items: center
                        }

                            .layout .content .chat .chat-header .chat-header-user figure {
                                margin-right: 1rem
                            }

                            .layout .content .chat .chat-header .chat-header-user h5 {
                                font-size: 16px;
                                font-weight: 600;
                   ");
                WriteLiteral(@"             margin-bottom: 0;
                                line-height: 1
                            }

                        .layout .content .chat .chat-header .chat-header-action ul {
                            margin-bottom: 0
                        }

                            .layout .content .chat .chat-header .chat-header-action ul > li > a {
                                font-size: 16px
                            }

                    .layout .content .chat .chat-body {
                        -webkit-box-flex: 1;
                        -webkit-flex: 1;
                        -moz-box-flex: 1;
                        -ms-flex: 1;
                        flex: 1;
                        margin: 20px 0
                    }

                        .layout .content .chat .chat-body:not(.no-message) {
                            overflow: auto
                        }

                        .layout .content .chat .chat-body.no-message {
                     ");
                // A chat-body carrying no-message blocks text selection and centres its
                // placeholder in a column. Without that class the body scrolls instead.
                WriteLiteral(@"       -webkit-user-select: none;
                            -moz-user-select: none;
                            -ms-user-select: none;
                            user-select: none
                        }

                            .layout .content .chat .chat-body.no-message .no-message-container {
                                display: -webkit-box;
                                display: -webkit-flex;
                                display: -moz-box;
                                display: -ms-flexbox;
                                display: flex;
                                -webkit-box-align: center;
                                -webkit-align-items: center;
                                -moz-box-align: center;
                                -ms-flex-align: center;
                                align-items: center;
                                -webkit-box-pack: center;
                                -webkit-justify-content: center;
                             ");
                WriteLiteral(@"   -moz-box-pack: center;
                                -ms-flex-pack: center;
                                justify-content: center;
                                -webkit-box-orient: vertical;
                                -webkit-box-direction: normal;
                                -webkit-flex-direction: column;
                                -moz-box-orient: vertical;
                                -moz-box-direction: normal;
                                -ms-flex-direction: column;
                                flex-direction: column;
                                height: 100%
                            }

                                .layout .content .chat .chat-body.no-message .no-message-container i {
                                    font-size: 7em;
                                    opacity: .15;
                                    margin-bottom: 15px
                                }

                                .layout .content .chat .chat-body.no-me");
                WriteLiteral(@"ssage .no-message-container p {
                                    font-size: 16px;
                                    color: #828282
                                }

                        .layout .content .chat .chat-body .messages {
                            display: -webkit-box;
                            display: -webkit-flex;
                            display: -moz-box;
                            display: -ms-flexbox;
                            display: flex;
                            -webkit-box-orient: vertical;
                            -webkit-box-direction: normal;
                            -webkit-flex-direction: column;
                            -moz-box-orient: vertical;
                            -moz-box-direction: normal;
                            -ms-flex-direction: column;
                            flex-direction: column;
                            -webkit-box-align: start;
                            -webkit-align-items: flex-start;
           ");
                // The messages column aligns items to the start, so bubbles capped at 75% width
                // sit on the left. The outgoing-message rules further down set margin-left:auto to
                // push a bubble right and right-align its action line.
                WriteLiteral(@"                 -moz-box-align: start;
                            -ms-flex-align: start;
                            align-items: flex-start
                        }

                            .layout .content .chat .chat-body .messages .message-item {
                                max-width: 75%;
                                margin-bottom: 20px
                            }

                                .layout .content .chat .chat-body .messages .message-item .message-content {
                                    background: #fff;
                                    -webkit-border-radius: 5px;
                                    -moz-border-radius: 5px;
                                    border-radius: 5px;
                                    padding: 10px 20px
                                }

                                    .layout .content .chat .chat-body .messages .message-item .message-content.message-file {
                                        display: -webkit");
                WriteLiteral(@"-box;
                                        display: -webkit-flex;
                                        display: -moz-box;
                                        display: -ms-flexbox;
                                        display: flex;
                                        -webkit-box-align: center;
                                        -webkit-align-items: center;
                                        -moz-box-align: center;
                                        -ms-flex-align: center;
                                        align-items: center;
                                        word-break: break-word
                                    }

                                        .layout .content .chat .chat-body .messages .message-item .message-content.message-file .file-icon {
                                            font-size: 24px;
                                            margin-right: 1rem;
                                            color: #828282
          ");
                WriteLiteral(@"                              }

                                        .layout .content .chat .chat-body .messages .message-item .message-content.message-file ul {
                                            margin-top: 3px;
                                            margin-bottom: 0
                                        }

                                            .layout .content .chat .chat-body .messages .message-item .message-content.message-file ul li.list-inline-item {
                                                margin-left: 0;
                                                margin-right: .5rem
                                            }

                                .layout .content .chat .chat-body .messages .message-item .message-action {
                                    color: #828282;
                                    margin-top: 5px;
                                    font-style: italic;
                                    font-size: 12px;
                  ");
                WriteLiteral(@"                  padding: 0px 40px
                                }

                                    .layout .content .chat .chat-body .messages .message-item .message-action .ti-double-check:after, .layout .content .chat .chat-body .messages .message-item .message-action .ti-double-check:before {
                                        content: ""\e64c"";
                                        font-family: themify
                                    }

                                    .layout .content .chat .chat-body .messages .message-item .message-action .ti-double-check:after {
                                        margin-left: -4px
                                    }

                                .layout .content .chat .chat-body .messages .message-item.outgoing-message {
                                    margin-left: auto
                                }

                                    .layout .content .chat .chat-body .messages .message-item.outgoing-message .mes");
                WriteLiteral(@"sage-content {
                                        background-color: #cdcdcd
                                    }

                                    .layout .content .chat .chat-body .messages .message-item.outgoing-message .message-action {
                                        text-align: right
                                    }

                    .layout .content .chat .chat-footer {
                        border-top: 2px solid #fff;
                        padding-top: 20px
                    }

                        .layout .content .chat .chat-footer form {
                            display: -webkit-box;
                            display: -webkit-flex;
                            display: -moz-box;
                            display: -ms-flexbox;
                            display: flex;
                            padding: 10px;
                            -webkit-border-radius: 5px;
                            -moz-border-radius: 5px;
                     ");
                // The footer form is a white rounded flex row. Its text input drops the border and
                // the focus shadow, so only the form background frames it. When a sidebar group
                // follows the chat, its margins flip to the left side.
                WriteLiteral(@"       border-radius: 5px;
                            -webkit-box-align: center;
                            -webkit-align-items: center;
                            -moz-box-align: center;
                            -ms-flex-align: center;
                            align-items: center;
                            background-color: #fff
                        }

                            .layout .content .chat .chat-footer form .form-buttons {
                                display: -webkit-box;
                                display: -webkit-flex;
                                display: -moz-box;
                                display: -ms-flexbox;
                                display: flex
                            }

                                .layout .content .chat .chat-footer form .form-buttons .btn {
                                    margin-left: .5rem
                                }

                            .layout .content .chat .chat-footer form inpu");
                WriteLiteral(@"t[type=text] {
                                border: none;
                                background-color: inherit
                            }

                                .layout .content .chat .chat-footer form input[type=text]:focus {
                                    -webkit-box-shadow: none;
                                    -moz-box-shadow: none;
                                    box-shadow: none
                                }

                    .layout .content .chat + .sidebar-group {
                        margin-right: 0
                    }

                        .layout .content .chat + .sidebar-group .sidebar {
                            margin-left: 30px;
                            margin-right: 0
                        }

        .col-lg-1 {
            padding-left: 2px !important
        }

        .media {
            display: flex;
            flex-direction: row;
            justify-content: space-between;
            padding: 5px;
 ");
                // The .media rules style the topic rows that renderTopics builds: a fixed 80px
                // icon column, a 120px time column and a body that takes the rest. The pointer
                // cursor is there because the whole row is the click target.
                WriteLiteral(@"           border: 1px solid #f8f8f8;
            border-radius: 5px;
            cursor: pointer;
        }

            .media .media-left {
                width: 80px;
                padding: 8px;
            }

            .media .media-body {
                padding-top: 8px;
            }

            .media .media-right {
                padding-top: 30px;
                text-align: center;
                width: 120px
            }
    </style>
");
            }
            );
            // Each filter link carries a data-filter value from 1 to 6, which the script parses
            // into topics.Filter. Only the first two links have counter spans, and they show 0
            // until the count request returns, because renderMessageCount writes only those two
            // ids.
            WriteLiteral("<!-- chat -->\r\n<div class=\"layout\">\r\n    <div class=\"content\">\r\n        <div class=\"box col-lg-1\" style=\"background-color:#f2f2f2!important\">\r\n            <h4>我的消息</h4>\r\n\r\n            <ul class=\"nav\" data-spy=\"affix\">\r\n                <li class=\"active\"><a href=\"javascript:;\" func=\"btnLoadTopics\" data-filter=\"1\"><i class=\"fa fa-comment-o\"></i> 所有消息 (<span id=\"message-count\">0</span>)</a> </li>\r\n                <li><a href=\"javascript:;\" func=\"btnLoadTopics\" data-filter=\"2\"><i class=\"fa fa-comment\"></i> 未读消息 (<span id=\"unread-message-count\">0</span>)</a></li>\r\n                <li><a href=\"javascript:;\" func=\"btnLoadTopics\" data-filter=\"3\"><i class=\"fa fa-flag\"></i> 标记</a></li>\r\n                <li><a href=\"javascript:;\" func=\"btnLoadTopics\" data-filter=\"4\"><i class=\"fa fa-at\"></i> ");
            // #topicctnr and #chatmessages start empty; the script appends rendered pages to them
            // and empties them on reset. The no-message placeholder sits inside an HTML comment,
            // so it never shows.
            WriteLiteral(@"@我</a></li>
                <li><a href=""javascript:;"" func=""btnLoadTopics"" data-filter=""5""><i class=""fa fa-tag""></i> 标签</a></li>
                <li><a href=""javascript:;"" func=""btnLoadTopics"" data-filter=""6""><i class=""fa fa-building-o""></i> 场景</a></li>
            </ul>
        </div>
        <div class=""box col-lg-3 "" style=""background-color:#fff;border-right:1px solid #ddd"">
            <div class=""media-list"" id=""topicctnr"">
            </div>
        </div>
        <div class=""chat col-lg-8"" style=""background-color:#fff"">

            <div class=""chat-body"">
                <!-- .no-message -->
                <!--
                <div class=""no-message-container"">
                    <i class=""fa fa-comments-o""></i>
                    <p>Select a chat to read messages</p>
                </div>
                -->
                <div class=""messages"" id=""chatmessages"">
                </div>
            </div>
            <div class=""chat-footer"">
                ");
            // Begin opens a writing scope for the form element. The lambda is the form's child
            // content and is not run here; it runs later through SetOutputContentAsync only if the
            // helpers leave the content unmodified.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "d8329ded933fb3a1f8aa15869522b3679092acad939e4993266b6e3447b2040134767", async() => {
                // The send handler finds this input by its name, message, not by an id.
                WriteLiteral("\r\n                    <input type=\"text\" name=\"message\" class=\"form-control\" placeholder=\"发送给\"");
                // Writes aria-label with no value parts, so EndWriteAttribute closes it with only
                // the closing quote and leaves the attribute empty.
                BeginWriteAttribute("aria-label", " aria-label=\"", 29160, "\"", 29173, 0);
                EndWriteAttribute();
                // Only btnSend gets a click handler in the script. The paperclip and microphone
                // buttons have type button, so pressing them never submits the form.
                WriteLiteral(" aria-describedby=\"button-addon2\">\r\n                    <div class=\"form-buttons\">\r\n                        <button class=\"btn btn-light btn-floating\" type=\"button\">\r\n                            <i class=\"fa fa-paperclip\"></i>\r\n                        </button>\r\n                        <button class=\"btn btn-light btn-floating\" type=\"button\">\r\n                            <i class=\"fa fa-microphone\"></i>\r\n                        </button>\r\n                        <button id=\"btnSend\" class=\"btn btn-primary btn-floating\" type=\"button\">\r\n                            <i class=\"fa fa-send\"></i>\r\n                        </button>\r\n                    </div>\r\n                ");
            }
            );
            // Both helpers are attached before the run. FormTagHelper processes the form element,
            // and RenderAtEndOfFormTagHelper writes any content queued during the form just before
            // the closing tag.
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            // Registers the empty action attribute on the context so that it reaches the output
            // element.
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            // The helpers may rewrite the attributes or set the content here; everything written
            // for this element waits until the run completes.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // When no helper set the content, the buffered child lambda runs now, which is what
            // writes the input and the buttons.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Writes the finished element, including its start tag, content and end tag, to the
            // current writer.
            Write(__tagHelperExecutionContext.Output);
            // End closes this element's scope; without it, the next element would nest inside this
            // form's context.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // topics holds the active filter, which starts as 1, plus the topic pager and the
            // loaded list; currentTopic holds the selected topic id and its own pager. PageSize 20
            // applies only to the first request, because every response replaces the pager object.
            // A filter click resets both panes before loading, since renderTopics appends and
            // would otherwise place the new list below the old one. An empty message input only
            // gains focus; the send call runs in both cases.
            WriteLiteral("\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n<!-- ./ chat -->\r\n\r\n<script type=\"text/javascript\">\r\n\r\n     var topics = {\r\n         Filter:1,\r\n         Pager: { PageIndex: 1, PageSize: 20 },\r\n         List: []\r\n     };\r\n     var currentTopic = {\r\n         ID: '',\r\n         Pager: { PageIndex: 1, PageSize: 20 },\r\n         List: []\r\n     };\r\n     $(function () {\r\n\r\n         $('#btnSend').click(function () {\r\n             var msg = $('input[name=message]').val();\r\n             if (!msg)\r\n                 $('input[name=message]').focus();\r\n             send('talk',\"talk\");\r\n         });\r\n\r\n         $('[func=btnGoIndex]').click(function () {\r\n             var ele = window.top.document.getElementById('susisterContainer');\r\n             $(ele).hide();\r\n         });\r\n         $('[func=btnLoadTopics]').click(function () {\r\n             var f = $(this).data('filter');\r\n             topics.Filter = parseInt(f);\r\n             clearTopic();\r\n             clearTopicMessage();\r\n             loadTopics();\r\n     ");
            // The topic click handler is delegated from #topicctnr because topic rows are added
            // after the page loads; a row without data-id fails the if (id) check and does
            // nothing. On ready, the counts and the first page of filter 1 load in parallel.
            // renderTime expects text of the form /Date(ms+zone)/: for "/Date(1000+0800)/" it
            // strips the wrapper, splits on + and parses 1000 ms, and with a minus offset parseInt
            // stops at the minus sign and still yields 1000.
            WriteLiteral(@"    });

         $('#topicctnr').on('click', '[func=btnLoadTopicMessage]', function () {
             var id = $(this).data('id');
             if (id) {
                 currentTopic.ID = id;
                 clearTopicMessage();
                 loadTopicMessages();
             }
         });

         loadMessageCount();
         loadTopics();

     });


     function renderTime(date) {
         var da = new Date(parseInt(date.replace(""/Date("", """").replace("")/"", """").split(""+"")[0]));
         var year = da.getFullYear();
         var month = (da.getMonth() + 1) < 10 ? ""0"" + (da.getMonth() + 1) : (da.getMonth() + 1);
         var day = da.getDate() < 10 ? ""0"" + da.getDate() : da.getDate();
         var hh = da.getHours() < 10 ? ""0"" + da.getHours() : da.getHours();
         var mm = da.getMinutes() < 10 ? ""0"" + da.getMinutes() : da.getMinutes();
         var ss = da.getSeconds() < 10 ? ""0"" + da.getSeconds() : da.getSeconds();
         return year + ""-"" + month + ""-"" + day + "" "" + h");
            // renderTime pads each local-time part to two digits. htmlEncode turns null or
            // undefined into an empty string and numbers into text, then replaces & first so that
            // the entities made by the later replacements are not escaped twice; a<"b" becomes
            // a&lt;&quot;b&quot;. timestampToTime takes seconds, drops the year, month and day
            // parts that equal today's, and leaves the day and the time parts unpadded.
            WriteLiteral(@"h + "":"" + mm + "":"" + ss;
     }
     function htmlEncode(value) {
         return String(value == null ? '' : value).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/""/g, '&quot;').replace(/'/g, '&#39;');
     }
     function safeUrl(value) {
         var s = String(value == null ? '' : value);
         return /^(javascript|vbscript|data):/i.test(s.replace(/[\u0000-\u0020]/g, '')) ? '#' : s;
     }
     function timestampToTime(timestamp) {
             var date = new Date(timestamp * 1000);//时间戳为10位需*1000，时间戳为13位的话不需乘1000
             Y = date.getFullYear() + '-';
             M = (date.getMonth() + 1 < 10 ? '0' + (date.getMonth() + 1) : date.getMonth() + 1) + '-';
             D = date.getDate() + ' ';
             h = date.getHours() + ':';
             m = date.getMinutes() + ':';
             s = date.getSeconds();
             var nowDate = new Date();
             if (Y == nowDate.getFullYear() + '-')
                 Y = '';
             if (M == (nowDate.getMonth() + 1 < 10 ? '0' + (nowDate.getMonth() + 1) : nowDate.getMonth() + 1) + '-')
                 M = '';
             if (D == nowDate.getDate() + ' ')
                 D = '';
             return Y + M + D + h + m + s;
     }


     function loadMessageCount() {
           $.post('");
            // Url.Action resolves the _TopicMessageCount path on HMessage with an empty area while
            // the page renders, and the path is placed inside the quoted script string.
            Write(Microsoft.AspNetCore.Mvc.UrlHelperExtensions.Action(Url, "_TopicMessageCount", "HMessage", new { area = "" }));
            // A response with IsError false must carry Data.Count and Data.UnreadCount. On an
            // error response or a failed request the counters keep their previous values, because
            // this $.post has no failure callback. clearTopic resets the topic page index to 1 and
            // empties both the list and the container, so the next loadTopics starts from page
            // one.
            WriteLiteral(@"', function (r) {
               if (!r.IsError) {
                   renderMessageCount(r.Data.Count, r.Data.UnreadCount);
               }
           });
     }
     function renderMessageCount(count,unreadCount) {
         $(""#message-count"").html(count);
         $(""#unread-message-count"").html(unreadCount);
     }

     //清空主题框
     function clearTopic() {
         topics.Pager.PageIndex = 1;
         topics.List = [];
         $('#topicctnr').html("""");
     }
     //加载主题
     function loadTopics() {

         var form_data = {
             pageIndex: topics.Pager.PageIndex,
             pageSize: topics.Pager.PageSize
         };
         switch (topics.Filter) {
             case 1:
                 break;
             case 2:
                 form_data = $.extend(form_data, { unread: 1 });
                 break;
             case 3:
                 form_data = $.extend(form_data, { ismarked: 1 });
                 break;
             case 4:
                 form_da");
            // Filter 1 and any value not listed send only the paging fields; filters 2 to 6 each
            // add one flag set to 1 (unread, ismarked, atUserId, tag, scenceCode). $.extend copies
            // into form_data itself and returns it, so the reassignment keeps the same object. For
            // example, filter 3 on the first load posts pageIndex 1, pageSize 20 and ismarked 1.
            WriteLiteral(@"ta = $.extend(form_data, { atUserId: 1 });
                 break;
             case 5:
                 form_data = $.extend(form_data, { tag: 1 });
                 break;
             case 6:
                 form_data = $.extend(form_data, { scenceCode: 1 });
                 break;

         }

         $.post('");
            // The form fields go to _PageTopicData as a URL-encoded POST body.
            Write(Microsoft.AspNetCore.Mvc.UrlHelperExtensions.Action(Url, "_PageTopicData", "HMessage", new { area = "" }));
            // On success, the server's Pager replaces the local one whole, so the PageIndex,
            // PageSize and PageCount of the next request come from this response. List is replaced
            // but renderTopics appends, so earlier pages stay on screen. An Icon containing fa- is
            // treated as font classes; any other value, including an empty one, becomes an image
            // src.
            WriteLiteral(@"', form_data, function (r) {
             if (!r.IsError) {
                 topics.Pager = r.Data.Pager;
                 topics.List = r.Data.List;
                 renderTopics();
             }
         });

     }
     //渲染主题
     function renderTopics() {
         if (topics && topics.List.length > 0) {
             var html = [];
             for (var i in topics.List) {
                 var topic = topics.List[i];
                 if (topic) {
                     html.push('<div class=""media"" func=""btnLoadTopicMessage"" data-id=""' + htmlEncode(topic.ID) + '"">');
                     html.push('    <div class=""media-left"">');
                     html.push('        <a href=""##"">');
                     if (topic.Icon && topic.Icon.indexOf('fa-') > -1) {
                         html.push('            <i class=""' + htmlEncode(topic.Icon) + ' fa-3x fa-fw""  alt="""" ></i>');

                     } else {
                         html.push('            <img src=""' + htmlEncode(topic.Icon) + '"" class="""" width=""64"" height");
            // Each row carries the encoded topic ID for the delegated handler, and jQuery's data()
            // returns numeric-looking text as a number. A missing Description shows placeholder
            // text, and renderTime is applied to UpdateTime for every row.
            WriteLiteral(@"=""64"" alt="""" />');

                     }

                     html.push('         </a>');
                     html.push('    </div>');
                     html.push('    <div class=""media-body"" style=""width:100%;padding-left:10px"">');
                     html.push('        <h4 class=""media-heading"">' + htmlEncode(topic.Title) + '</h4>');
                     html.push('        <p>' + htmlEncode(topic.Description|| '没有新消息') + '</p>');
                     html.push('    </div>');
                     html.push('    <div class=""media-right"">');
                     html.push('        <a href=""##"">');
                     html.push('            ' + (renderTime(topic.UpdateTime) || ''));
                     html.push('         </a>');
                     html.push('    </div>');
                     html.push('</div>');
                 }
             }

             if (topics.Pager.PageIndex < (topics.Pager.PageCount || 0)) {
                 html.push('<div name=""moreTopicDiv""><br/><div><a href=""#""  onCl");
            // The load-more link appears while PageIndex is below PageCount; a missing PageCount
            // counts as 0 and shows no link. With PageIndex 1 and PageCount 3 the link shows, and
            // after two clicks the response reports 3 and the link is gone. An empty List replaces
            // the whole container, even after earlier pages, with one row that has no data-id.
            // moreTopic empties every old link holder before requesting the next page.
            WriteLiteral(@"ick=""moreTopic(this)"" >加载更多主题...</a></div><br/></div>')
             }
             $('#topicctnr').append(html.join(''));
         } else {
             var html = [];
             html.push('<div class=""media""  func=""btnLoadTopicMessage"">');
             html.push('    <div class=""media-body"">');
             html.push('        <p>还没有主题哦</p>');
             html.push('    </div>');
             html.push('</div>');
             $('#topicctnr').html(html.join(''));
         }
     }
     //加载更多主题
     function moreTopic() {
         topics.Pager.PageIndex = topics.Pager.PageIndex + 1;
         $(""[name='moreTopicDiv']"").html("""");
         loadTopics();
     }



     //清空消息框
     function clearTopicMessage() {
         currentTopic.Pager.PageIndex = 1;
         currentTopic.List = [];
         $('#chatmessages').html("""");
     }
     //加载消息
     function loadTopicMessages() {
         var form_data = {
             topicId: currentTopic.ID,
             pageIndex: currentTopic");
            // Only filters 2 and 3 add a message flag, isRead or isMarked set to 1; the other
            // filters send just the topic id and the paging fields. clearTopicMessage resets the
            // message pager to page 1 and empties the pane, so it has to run before
            // loadTopicMessages whenever the topic or the filter changes.
            WriteLiteral(".Pager.PageIndex,\r\n             pageSize: currentTopic.Pager.PageSize\r\n         };\r\n\r\n         switch (topics.Filter) {\r\n             case 1:\r\n                 break;\r\n             case 2:\r\n                 form_data = $.extend(form_data, { isRead: 1 });\r\n                 break;\r\n             case 3:\r\n                 form_data = $.extend(form_data, { isMarked: 1 });\r\n                 break;\r\n             default:\r\n                 break;\r\n         }\r\n         $.post('");
            Write(Microsoft.AspNetCore.Mvc.UrlHelperExtensions.Action(Url, "_PageTopicMessage", "HMessage", new { area = "" }));
            // The response's Pager and List replace currentTopic's own, and renderTopicMessages
            // appends to #chatmessages, so each new page lands below the one already shown. A
            // message is treated as outgoing when its fromuserId equals the user id written into
            // the script, compared with == as text.
            WriteLiteral("', form_data, function (r) {\r\n             if (!r.IsError) {\r\n                 currentTopic.Pager = r.Data.Pager;\r\n                 currentTopic.List = r.Data.List;\r\n                 renderTopicMessages();\r\n             }\r\n         });\r\n     }\r\n     //渲染消息\r\n     function renderTopicMessages() {\r\n\r\n         if (currentTopic.List && currentTopic.List.length > 0) {\r\n             var html = [];\r\n             for (var i in currentTopic.List) {\r\n                 var msg = currentTopic.List[i];\r\n                 if (msg.fromuserId == '");
            // The current user id is written once while the page renders, inside a quoted script
            // string, and stays fixed for the life of the page.
            Write(Model.CurOnline.UserId);
            // An outgoing message with a non-empty files array shows body.data beside a fixed size
            // label and two links with href #, not one link per file. Its time comes from
            // datetime, and msg.body has to exist, otherwise reading body.data throws.
            WriteLiteral("') {\r\n                     if (msg.files && msg.files.length > 0) {\r\n                         html.push('<div class=\"message-item outgoing-message\">');\r\n                         html.push('    <div class=\"message-content message-file\">');\r\n                         html.push('        <div class=\"file-icon\">');\r\n                         html.push('            <i class=\"ti-file\"></i>');\r\n                         html.push('        </div>');\r\n                         html.push('        <div>');\r\n                         html.push('            <div>' + htmlEncode(msg.body.data) + ' <i class=\"text-muted small\">(50KB)</i></div>');\r\n                         html.push('            <ul class=\"list-inline\">');\r\n                         html.push('                <li class=\"list-inline-item\"><a href=\"#\">下载</a></li>');\r\n                         html.push('                <li class=\"list-inline-item\"><a href=\"#\">在线浏览</a></li>');\r\n                         html.push('            </ul>');\r\n                         html.push('        </di");
            // Outgoing text messages use Title, Text and AddTime, with placeholders for a missing
            // title or text. The read link shows unless Is_Read is 2. Each link carries the
            // encoded message ID, which its handler reads through data('id'). File messages read
            // datetime while text messages read AddTime.
            WriteLiteral(@"v>');
                         html.push('    </div>');
                         html.push('    <div class=""message-action"">');
                         html.push(renderTime(msg.datetime));
                         html.push('        </div>');
                         html.push('</div>');
                     } else {
                         html.push('<div class=""message-item outgoing-message"">');
                         html.push('    <div class=""message-content"">');
                         html.push(htmlEncode(msg.Title || ""暂无标题""));
                         html.push('<br />');
                         html.push(htmlEncode(msg.Text || ""暂无内容""));
                         html.push('    </div>');
                         html.push('    <div class=""message-action"">');
                         html.push(renderTime(msg.AddTime));
                         if (msg.Is_Read != 2) {
                             html.push('&nbsp;&nbsp;<a href=""#"" onClick=""readTopicMessage(this)"" data-id=""' + htmlEncode(msg.ID) + '"">已读</a>');
        ");
            // An Is_Marked other than 1, including a missing one, shows the mark link; only
            // exactly 1 shows the unmark link. The else branch that follows handles messages from
            // anyone else; it adds no outgoing-message class, so those bubbles stay on the left.
            WriteLiteral(@"                 }
                         if (msg.Is_Marked != 1) {
                             html.push('&nbsp;&nbsp;<a href=""#"" onClick=""markTopicMessage(this)"" data-id=""' + htmlEncode(msg.ID) + '"">标记</a>');
                         } else {
                             html.push('&nbsp;&nbsp;<a href=""#"" onClick=""cancelMarkTopicMessage(this)"" data-id=""' + htmlEncode(msg.ID) + '"">取消标记</a>');
                         }
                         html.push('    </div>');
                         html.push('</div>');
                     }

                 } else {
                     if (msg.files && msg.files.length > 0) {
                         html.push('<div class=""message-item"">');
                         html.push('    <div class=""message-content message-file"">');
                         html.push('        <div class=""file-icon"">');
                         html.push('            <i class=""ti-file""></i>');
                         html.push('        </div>');
                         html.push('        ");
            // for...in visits every index of files. Each file gets its own list with a download
            // link labelled by its encoded name and size and a view link, and both point to the
            // same encoded url. An empty files array never gets here, because the branch requires
            // a length above 0.
            WriteLiteral(@"<div>');
                         html.push('            <div>' + htmlEncode(msg.body.data) + '</div>');
                         for (var k in msg.files) {
                             var file = msg.files[k];
                             html.push('            <ul class=""list-inline"">');
                             html.push('                <li class=""list-inline-item""><a href=""' + htmlEncode(safeUrl(file.url)) + '"">[' + htmlEncode(file.name) + ']下载 <i class=""text-muted small"">(' + htmlEncode(file.size) + ')</i></a></li>');
                             html.push('                <li class=""list-inline-item""><a href=""' + htmlEncode(safeUrl(file.url)) + '"">在线浏览</a></li>');
                             html.push('            </ul>');
                         }

                         html.push('        </div>');
                         html.push('    </div>');
                         html.push('    <div class=""message-action"">');
                         html.push(renderTime(msg.datetime));
                         html.push('        </div>');
                      ");
            // Incoming text messages repeat the outgoing text layout and the read, mark and unmark
            // rules; only the outgoing-message class is absent.
            WriteLiteral(@"   html.push('</div>');


                     } else {
                         html.push('<div class=""message-item"">');
                         html.push('    <div class=""message-content"">');
                         html.push(htmlEncode(msg.Title || ""暂无标题""));
                         html.push('<br />');
                         html.push(htmlEncode(msg.Text || ""暂无内容""));
                         html.push('    </div>');
                         html.push('    <div class=""message-action"">');
                         html.push(renderTime(msg.AddTime));
                         if (msg.Is_Read !=2) {
                             html.push('&nbsp;&nbsp;<a href=""#"" onClick=""readTopicMessage(this)"" data-id=""' + htmlEncode(msg.ID) + '"">已读</a>');
                         }
                         if (msg.Is_Marked != 1) {
                             html.push('&nbsp;&nbsp;<a href=""#"" onClick=""markTopicMessage(this)"" data-id=""' + htmlEncode(msg.ID) + '"">标记</a>');
                         } else {
                             html.push('&nbsp");
            // The message load-more link follows the same PageIndex-below-PageCount rule as the
            // topics. An empty List replaces the whole pane with a notice row, even when earlier
            // pages are shown. moreTopicMessage turns every existing link holder into a divider
            // line before fetching, so a separator stays between pages.
            WriteLiteral(@";&nbsp;<a href=""#"" onClick=""cancelMarkTopicMessage(this)"" data-id=""' + htmlEncode(msg.ID) + '"">取消标记</a>');
                         }
                         html.push('    </div>');
                         html.push('</div>');
                     }
                 }
             }

             if (currentTopic.Pager.PageIndex < (currentTopic.Pager.PageCount || 0)) {
                 html.push('<div class=""message-item"" name=""moreTopicMessageDiv""><div class=""message-content""><a href=""#""  onClick=""moreTopicMessage(this)"" >加载更多消息...</a></div></div>')
             }

             $('#chatmessages').append(html.join(''));

         } else {
             $('#chatmessages').html('<div class=""message-item"" name=""moreTopicMessageDiv""><div class=""message-content"">该主题没有任何消息!!</div></div>')

         }

     }
     //消息设为已读
     function readTopicMessage(that) {
         var id = $(that).data('id');
         $.post('");
            Write(Microsoft.AspNetCore.Mvc.UrlHelperExtensions.Action(Url, "_TopicMessageRead", "HMessage", new { area = "" }));
            // After a successful read, the counters are refreshed as well, because the unread
            // count changes. The pane then reloads from page 1, so any pages added with load-more
            // are dropped.
            WriteLiteral(@"', { topicMessageId:id}, function (r) {
             if (!r.IsError) {
                 loadMessageCount();
                 clearTopicMessage();
                 loadTopicMessages();
              }
          });
     }
     //消息标记
     function markTopicMessage(that) {
         var id = $(that).data('id');
         $.post('");
            // Marking and unmarking post to the same _TopicMessageMark endpoint and differ only in
            // isMarked being 1 or 0.
            Write(Microsoft.AspNetCore.Mvc.UrlHelperExtensions.Action(Url, "_TopicMessageMark", "HMessage", new { area = "" }));
            // Neither mark call refreshes the counters, since only the total and unread counts are
            // shown. Under filter 3 the reload also sends isMarked 1 to the message endpoint.
            WriteLiteral(@"', { topicMessageId: id, isMarked:1}, function (r) {
             if (!r.IsError) {
                 clearTopicMessage();
                 loadTopicMessages();
              }
          });
     }
     //消息取消标记
     function cancelMarkTopicMessage(that) {
         var id = $(that).data('id');
         $.post('");
            Write(Microsoft.AspNetCore.Mvc.UrlHelperExtensions.Action(Url, "_TopicMessageMark", "HMessage", new { area = "" }));
            // Same reload path as marking. Under filter 3 the reloaded list is again requested
            // with isMarked 1.
            WriteLiteral(@"', { topicMessageId: id, isMarked:0}, function (r) {
             if (!r.IsError) {
                 clearTopicMessage();
                 loadTopicMessages();
              }
          });
     }
     //加载更多消息
     function moreTopicMessage(that) {
         currentTopic.Pager.PageIndex = currentTopic.Pager.PageIndex + 1;
         $(""[name='moreTopicMessageDiv']"").html(""------------------------分割线------------------------"");
         loadTopicMessages();
    }




</script>
");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Assigned by the view activator through the RazorInject attribute before ExecuteAsync
        /// runs; the private setter keeps the value fixed for the render.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        /// <summary>
        /// Builds every endpoint path that the script posts to: count, topic page, message page,
        /// read and mark.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Typed to SusisiterModel to match the page's model type.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.HMessage.SusisiterModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
