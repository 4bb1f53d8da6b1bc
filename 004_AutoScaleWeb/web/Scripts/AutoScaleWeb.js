/*
 * AutoScaleWeb.js - the client functions that the code-behind registers
 * (ScriptManager.RegisterStartupScript, ClientScript.Register*, row/button
 * attributes). Each does the plain thing its name says. Needs jQuery ($),
 * loaded before this file from /Scripts/jquery.min.js.
 *
 * Markup conventions these functions rely on:
 *   - A dialog is an element with class "pop" (hidden by Content/site.css).
 *     Show<X>() shows it by id; CloseEditDiv(id) hides it. An id is matched
 *     exactly or as the end of an ASP.NET client id ("..._id"), so a dialog
 *     may be a plain <div id="X"> or a runat="server" one.
 *       MessagePopX     ucMessageInfo / wucMessageInfo
 *       DelConfirmPopX  ucDeleteConfirm / wucDeleteConfirm
 *       OrderEndPopX    ucWorkOrderEnd
 *       WOEditPopX      ucAwsWorkOrderEdit / ucMwsWorkOrderEdit   (ShoWOEntry)
 *       GarameterPopX   ucMwsFormulaGarameter / ucAwsWorkOrderFormula (ShowDivGarameter)
 *       WOProcessPopX   ucMwsWorkOrderProcess                     (ShowDivProcess)
 *       EntryEditPopX   ucAwsFormulaEntryEdit / ucMwsFormulaEntryEdit (ShowEntryEdit)
 *       EntryEditIMPopX ucAwsFormulaEntryEditIntelligentMode      (ShowEntryEditIntelligentMode)
 *       ProcessEditPopX ucMwsFormulaProcessEdit                   (ShowEditProcess)
 *       RoleEditPopX    ucRoleEdit                                (ShowEdit)
 *       UserEditPopX    ucUserEdit                                (ShowUserEdit)
 *       ResetPwdPopX    ucResetPwd                                (ShowResetPwd)
 *       ReportPopX      ucAWorkOrderReport                        (ShowReport)
 *       BatchReportPopX ucAWorkOrderBatchReport                   (ShowBatchReport)
 *       WOBatchReportPopX      ucMWOBatchReport                   (ShowWOBatchReport)
 *       CurveGraphPopX         ucMWOBatchCurveGraph               (ShowWOBatchCurveGraph)
 *       CurveComparisonPopX    ucMWOBatchCurveComparison          (ShowWOBatchCurveComparison)
 *       PartsSearchPopX        ucMwsPartsSearch                   (openMaterialSearch)
 *       divBatch               batch block of mws_Rpt_WorkOrderBatch (divBatchShow)
 *   - A mobile card is <div class="item"> holding <div class="item-title">
 *     and <div class="item-body">; a click on the title folds the card
 *     (class "collapsed"). The filter card also carries class "filter".
 *   - Toolbar buttons that need a right carry data-auth="<AuthNO>"; the page
 *     writes the user's rights as  var AuthNOs = [...];  (BasePage.AuthNOs).
 *   - Buttons that only open a dialog carry data-pop="<dialog id>".
 *   - Read-only text boxes (date pickers) carry class "txt-readonly";
 *     manual-scale buttons carry class "manual-scale"; a mobile report table
 *     carries class "rpt-table"; delete links carry class "delete-link";
 *     a work-order card carries data-state="<OrderState>".
 */

/* ---------- helpers ---------- */

// Element by id, or by ASP.NET client id ending in "_" + id.
function aswEl(id) {
    if (!id) { return $(); }
    var e = $(document.getElementById(id));
    if (e.length === 0) { e = $('[id$="_' + id + '"]'); }
    return e;
}

// Native click (follows a LinkButton's javascript: href, submits a Button).
function aswClick(id) {
    var e = aswEl(id);
    if (e.length === 0) { return false; }
    e[0].click();
    return true;
}

function aswMask() {
    var m = $('#aswMask');
    if (m.length === 0) { m = $('<div id="aswMask" class="mask"></div>').appendTo(document.body); }
    return m;
}

function ShowDiv(id) {
    var e = aswEl(id);
    if (e.length === 0) { return; }
    aswMask().show();
    e.show();
}

window.$$ = function (selector) { return $(selector); };

/* ---------- messages ---------- */

function Com_Alert(msg) { alert(msg); }

function Com_PoPAlert(msg, callback) {
    alert(msg);
    if (typeof callback === 'function') { callback(); }
}

function Com_PoPAlert_s(msg, callback) { Com_PoPAlert(msg, callback); }

function ShowMessageInfo() { ShowDiv('MessagePopX'); }

function showMessageInfo() { ShowMessageInfo(); }

// index.aspx: press the hidden btnMess, whose handler shows the message.
function OnbtnMess() { if (!aswClick('btnMess')) { ShowMessageInfo(); } }

// report pages: press the hidden btnMessage, whose handler shows the message.
function ShowMessageBtn() { if (!aswClick('btnMessage')) { ShowMessageInfo(); } }

/* ---------- dialogs ---------- */

function CloseEditDiv(id) {
    aswEl(id).hide();
    if ($('.pop:visible').length === 0) { $('.mask').hide(); }
}

function ShowFormulaDele() { ShowDiv('DelConfirmPopX'); }
function ShowDivWODele() { ShowDiv('DelConfirmPopX'); }
function ShowWODele() { ShowDiv('DelConfirmPopX'); }
function ShowDivDelete() { ShowDiv('DelConfirmPopX'); }
function ShowWODeleandEnd() { ShowDiv('DelConfirmPopX'); }
function ShowDivWOEnd() { ShowDiv('OrderEndPopX'); }
function ShoWOEntry() { ShowDiv('WOEditPopX'); }
function ShowDivGarameter() { ShowDiv('GarameterPopX'); }
function ShowDivProcess() { ShowDiv('WOProcessPopX'); }
function ShowEntryEdit() { ShowDiv('EntryEditPopX'); }
function ShowEntryEditIntelligentMode() { ShowDiv('EntryEditIMPopX'); }
function ShowEditProcess() { ShowDiv('ProcessEditPopX'); }
function ShowEdit() { ShowDiv('RoleEditPopX'); }
function ShowUserEdit() { ShowDiv('UserEditPopX'); }
function ShowResetPwd() { ShowDiv('ResetPwdPopX'); }
function ShowReport() { ShowDiv('ReportPopX'); }
function ShowBatchReport() { ShowDiv('BatchReportPopX'); }
function ShowWOBatchReport() { ShowDiv('WOBatchReportPopX'); }
function ShowWOBatchCurveGraph() { ShowDiv('CurveGraphPopX'); }
function ShowWOBatchCurveComparison() { ShowDiv('CurveComparisonPopX'); }
function openMaterialSearch() { ShowDiv('PartsSearchPopX'); }
function divBatchShow() { aswEl('divBatch').show(); }

// Show a dialog and its own mask element.
function ShowDivAfterResponse(divId, maskId) {
    aswEl(maskId).show();
    aswEl(divId).show();
}

// Buttons with data-pop="<dialog id>" open that dialog without a post back.
function setBtnAddNewEvent() {
    $(document).off('click.aswpop').on('click.aswpop', '[data-pop]', function () {
        ShowDiv($(this).attr('data-pop'));
        return false;
    });
}

// mws_Formula toolbar: press EmptyBtn with hideValue = <name> (its handler resets
// that dialog's fields), then show the dialog.
function EmptyAndShow(name, divId) {
    aswEl('hideValue').val(name);
    aswClick('EmptyBtn');
    ShowDiv(divId);
    return false;
}

/* ---------- rights and machine options ---------- */

// Hide the toolbar buttons whose right (data-auth) the user lacks. The rule stands in the
// page's head, so it also hides them when a partial post back renders them again.
function ShowAuth() {
    if (!Array.isArray(window.AuthNOs)) { return; }
    var held = $.map(window.AuthNOs, function (a) { return ':not([data-auth="' + a + '"])'; }).join('');
    $('<style>[data-auth]' + held + '{display:none}</style>').appendTo('head');
}

// The machine is not an online manual scale: hide the manual-scale buttons (a rule, as ShowAuth).
function IsOnLineManualScale() { $('<style>.manual-scale{display:none}</style>').appendTo('head'); }

/* ---------- grids ---------- */

function rowSelect(row) {
    $(row).addClass('selected').siblings().removeClass('selected');
}

function rowMouseDown(evt, row) { rowSelect(row); }

// Select data row number <index> of the grid whose client id is <gridId> as a click on it
// does (its onclick posts Select$n), so the page loads what that row shows. While another
// partial post back runs, the click waits for its end.
function gvRowSelect(gridId, index) {
    var prm = Sys.WebForms.PageRequestManager.getInstance();
    if (prm.get_isInAsyncPostBack()) {
        prm.add_endRequest(function later() {
            prm.remove_endRequest(later);
            gvRowSelect(gridId, index);
        });
        return;
    }
    var grid = aswEl(gridId);
    var table = grid.is('table') ? grid : grid.find('table').first();
    var rows = table.children('tbody').children('tr').filter(function () {
        return $(this).children('td').length > 0 && !$(this).hasClass('pager');
    });
    if (index >= 0 && index < rows.length) {
        rowSelect(rows[index]);
        rows[index].click();
    }
}

// Keep the scroll position of a scrolling block across post backs.
function scrollback(id) {
    var e = aswEl(id);
    if (e.length === 0 || !window.sessionStorage) { return; }
    var key = 'asw.scroll.' + location.pathname + '.' + id;
    var top = sessionStorage.getItem(key);
    if (top !== null) { e.scrollTop(parseInt(top, 10)); }
    e.off('scroll.asw').on('scroll.asw', function () { sessionStorage.setItem(key, $(this).scrollTop()); });
}

function scrollbacks(id) { scrollback(id); }

// Roles.aspx: a tick in a menu tree posts back so TreeNodeCheckChanged runs.
function setTreeNodeNewEvent() {
    $(document).off('click.aswtree').on('click.aswtree', '[id$="treeT"] input:checkbox, [id$="treeTAuth"] input:checkbox', function () {
        var name = this.name;
        setTimeout(function () { __doPostBack(name, ''); }, 0);
    });
}

/* ---------- text boxes ---------- */

function aswFocus(id) {
    var e = aswEl(id).filter(':visible').first();
    if (e.length) { e.focus().select(); }
}

function setFormulaCodeTextFocus() { aswFocus('txtFormulaCode'); }
function setFormulaCodesTextFocus() { aswFocus('txtFormulaCodes'); }
function setMaterialCodeTextFocus() { aswFocus('txtMaterialNo'); }
function setRolesNoTextFocus() { aswFocus('txtRolesNo'); }
function setUserIDTextFocus() { aswFocus('txtUserID'); }

function SetTxtReadOnly() { $('.txt-readonly').prop('readOnly', true); }

/* ---------- cookies ---------- */

function aswDeleteCookies() {
    var parts = document.cookie ? document.cookie.split(';') : [];
    for (var i = 0; i < parts.length; i++) {
        var name = parts[i].split('=')[0].trim();
        if (name === '' || name.indexOf('ASP.NET') === 0) { continue; }
        document.cookie = name + '=; expires=Thu, 01 Jan 1970 00:00:00 GMT; path=/';
        document.cookie = name + '=; expires=Thu, 01 Jan 1970 00:00:00 GMT';
    }
}

function delCookie() { aswDeleteCookies(); }
function delCookies() { aswDeleteCookies(); }

/* ---------- mobile cards ---------- */

function SetTitleClick() {
    $(document).off('click.aswtitle').on('click.aswtitle', '.item-title', function () {
        $(this).closest('.item').toggleClass('collapsed');
    });
}

function aswExpand(id) { aswEl(id).closest('.item').removeClass('collapsed'); }

// Unfold the card holding the button; then focus/select the given box.
function ExpandTitleBySaveBtn(btnId, focusId) {
    aswExpand(btnId);
    if (focusId) { aswEl(focusId).first().focus().select(); }
}

// Unfold the card holding the control; then show a dialog and its mask.
function ExpandSelectedItem(ctrlId, divId, maskId) {
    aswExpand(ctrlId);
    if (divId) { ShowDivAfterResponse(divId, maskId); }
}

function HideFilterContent() { $('.item.filter').addClass('collapsed'); }

function GotoFooter() { window.scrollTo(0, $(document).height()); }

// Work-order cards: not started = orange, running = green (as the desktop grid).
function SetWoColor() {
    $('[data-state="1"]').css('color', 'rgb(230,146,4)');
    $('[data-state="2"]').css('color', 'rgb(18,250,177)');
}

// Delete links get the confirm text as their tooltip.
function SetDeleteLink(msg) {
    if (msg) { $('.delete-link').attr('title', msg); }
}

// Mobile barcode trace: show the result table only when there is data.
function FormatRpt(hasData) { $('.rpt-table').toggle(!!hasData); }

/* ---------- login ---------- */

// Mobile login: account and password are required.
function chk(accountMsg, passwordMsg) {
    var user = aswEl('txtUserID'), pwd = aswEl('txtPwd');
    if ((user.val() || '').trim() === '') { alert(accountMsg); user.focus(); return false; }
    if ((pwd.val() || '').trim() === '') { alert(passwordMsg); pwd.focus(); return false; }
    return true;
}

// Mobile login: the button as wide as the account box.
function SetBtnLoginWidth() {
    var w = aswEl('txtUserID').outerWidth();
    if (w) { aswEl('btnLogin').css('width', w + 'px'); }
}

/* ---------- progress ---------- */

function startProgressBar() {
    var p = $('#aswProgress');
    if (p.length === 0) { p = $('<div id="aswProgress" class="pop">...</div>').appendTo(document.body); }
    ShowDiv('aswProgress');
}

function closeProgressBar() { CloseEditDiv('aswProgress'); }

$(function () {
    SetTitleClick();
    SetWoColor();
});
