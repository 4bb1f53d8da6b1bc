/*
 * Seeds users and roles directly in the AutoScaleWeb catalog, then drives the WebForms pages
 * through Browser posts. Client-side behaviour is checked in a real Chrome session instead. Each
 * test checks both the returned HTML and rows read back with Scalar. The User and Role helpers
 * first delete any rows for the id they create, so each test starts from a known state even on a
 * reused database. Stored passwords are compared as the lowercase hex MD5 that Md5 computes. Grid
 * rows are picked with SelectRow and dialogs confirmed by pressing their OK buttons, in the order
 * a user clicks them.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using OpenQA.Selenium;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// Users, roles, rights and password: the pages UserManagement, RoleManagement, UserRoles, Roles and
    /// PwdModify driven as a browser does, and the web service over HTTP. Ids start with "UR".
    /// </summary>
    [Collection("Site")]
    public class UserRoleTests
    {
        /// <summary>
        /// Catalog that every query and seed in this class runs against.
        /// </summary>
        private const string Web = "AutoScaleWeb";
        private readonly SiteFixture site;

        public UserRoleTests(SiteFixture site)
        {
            this.site = site;
        }

        #region helpers

        /// <summary>
        /// Hashes the ASCII bytes of text and writes each of the 16 hash bytes as two lowercase hex
        /// digits, 32 characters in all. Characters outside ASCII become '?' before hashing.
        /// </summary>
        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.ASCII.GetBytes(text))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Role links and the user row are removed first, so the insert cannot clash with an
        /// earlier run. The new row gets UserName "Name " + id, Barcode "BC" + id, DeptCode D1 and
        /// the MD5 of password, which later assertions rely on.
        /// </summary>
        private void User(string id, string password = "pw1", string role = null)
        {
            site.Execute(Web, "DELETE FROM t_SYS_UserRoleMap_Web WHERE UserID='" + id + "'");
            site.Execute(Web, "DELETE FROM t_SYS_Users WHERE UserID='" + id + "'");
            site.Execute(Web, "INSERT INTO t_SYS_Users (UserID, UserName, EncryptionKey, Barcode, DeptCode, IsValid, CreateTime)"
                + " VALUES ('" + id + "', N'Name " + id + "', '" + Md5(password) + "', 'BC" + id + "', 'D1', 1, GETDATE())");
            // With a role given, the user is also linked to it in the web role map.
            if (role != null) site.Execute(Web, "INSERT INTO t_SYS_UserRoleMap_Web (UserID, RoleCode) VALUES ('" + id + "', '" + role + "')");
        }

        /// <summary>
        /// Recreates a role with no menu rights and RoleName "Name " + roleNo. Links of users to
        /// this role are left as they are.
        /// </summary>
        private void Role(string roleNo)
        {
            site.Execute(Web, "DELETE FROM t_SYS_RoleMenuMap_Web WHERE RoleCode='" + roleNo + "'");
            site.Execute(Web, "DELETE FROM t_SYS_RoleList WHERE RoleNo='" + roleNo + "'");
            site.Execute(Web, "INSERT INTO t_SYS_RoleList (RoleNo, RoleName, Notes, CreateTime) VALUES ('" + roleNo + "', N'Name " + roleNo + "', N'', GETDATE())");
        }

        private object Scalar(string sql)
        {
            return site.Scalar(Web, sql);
        }

        /// <summary>
        /// Posts the current form with the control named by id as the pressed button.
        /// </summary>
        private static void Press(Browser browser, string id, Dictionary<string, string> fields = null)
        {
            browser.Post(fields, browser.Name(id));
        }

        /// <summary>
        /// Opens UserManagement, filters the user grid by search and selects the row matching it,
        /// so the edit, reset and delete buttons act on that user.
        /// </summary>
        private static Browser OpenUserManagement(SiteFixture site, string search)
        {
            Browser browser = site.LogIn();
            browser.Get("/WebPage/UserManagement.aspx?ID=44");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtUserID"), search } }, eventTarget: browser.Name("lbtnUserID"));
            browser.SelectRow("gvUserManage", search);
            return browser;
        }

        #endregion

        #region UserManagement

        [Fact]
        public void UserManagementListsAllUsersAndSearchesById()
        {
            User("URLIST1");
            Browser browser = site.LogIn();
            browser.Get("/WebPage/UserManagement.aspx?ID=44");
            // ">admin</td>" matches a whole grid cell, so a longer id that merely contains admin
            // does not count.
            Assert.Contains(">admin</td>", browser.Html);
            Assert.Contains(">URLIST1</td>", browser.Html);

            // Searching the prefix URLIST keeps URLIST1 and drops admin, showing the list is
            // filtered.
            browser.Post(new Dictionary<string, string> { { browser.Name("txtUserID"), "URLIST" } }, eventTarget: browser.Name("lbtnUserID"));
            Assert.Contains(">URLIST1</td>", browser.Html);
            Assert.DoesNotContain(">admin</td>", browser.Html);
        }

        [Fact]
        public void AddUserStoresItWithItsMd5PasswordAndTheUserLogsIn()
        {
            // Removes a row left by an earlier run so the add is not refused as a duplicate.
            site.Execute(Web, "DELETE FROM t_SYS_Users WHERE UserID='URADD1'");
            Browser browser = site.LogIn();
            browser.Get("/WebPage/UserManagement.aspx?ID=44");
            Press(browser, "ucUserManagementAdd_btnSave", new Dictionary<string, string> {
                { browser.Name("ucUserManagementAdd_txtUserID"), "URADD1" }, { browser.Name("ucUserManagementAdd_txtUsername"), "Added user" },
                { browser.Name("ucUserManagementAdd_txtpwd"), "secret1" }, { browser.Name("ucUserManagementAdd_txtDeptcode"), "D7" } });

            Assert.Contains(">URADD1</td>", browser.Html);
            // The page stores the MD5 hex of the typed password, the same form Md5 produces.
            Assert.Equal(Md5("secret1"), Scalar("SELECT EncryptionKey FROM t_SYS_Users WHERE UserID='URADD1'"));
            Assert.Equal("D7", Scalar("SELECT DeptCode FROM t_SYS_Users WHERE UserID='URADD1'"));
            // The new account logs in with the plain password.
            Assert.EndsWith("/WebPage/index.aspx", site.LogIn("URADD1", "secret1").Url);
        }

        [Fact]
        public void AddUserIsRefusedWhenTheIdExistsOrAFieldIsEmpty()
        {
            User("URDUP1");
            site.Execute(Web, "DELETE FROM t_SYS_Users WHERE UserID='URNEW1'");
            Browser browser = site.LogIn();
            browser.Get("/WebPage/UserManagement.aspx?ID=44");
            var fields = new Dictionary<string, string> {
                { browser.Name("ucUserManagementAdd_txtUserID"), "URDUP1" }, { browser.Name("ucUserManagementAdd_txtUsername"), "Other" },
                { browser.Name("ucUserManagementAdd_txtpwd"), "x1" }, { browser.Name("ucUserManagementAdd_txtDeptcode"), "D9" } };
            Press(browser, "ucUserManagementAdd_btnSave", fields);
            // A duplicate id is refused with a message, and the existing row keeps its name.
            Assert.Contains("already exists", browser.Text("lblMessage"));
            Assert.Equal("Name URDUP1", Scalar("SELECT UserName FROM t_SYS_Users WHERE UserID='URDUP1'"));

            // The same fields are reused with a new id and an empty password, so only the empty
            // field can cause the refusal.
            fields[browser.Name("ucUserManagementAdd_txtUserID")] = "URNEW1";
            fields[browser.Name("ucUserManagementAdd_txtpwd")] = "";
            Press(browser, "ucUserManagementAdd_btnSave", fields);
            Assert.Contains("cannot be empty", browser.Text("lblMessage"));
            // No row is written when the password is empty.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_Users WHERE UserID='URNEW1'")));
        }

        [Fact]
        public void EditUserChangesNameDepartmentAndPassword()
        {
            User("UREDIT1");
            Browser browser = OpenUserManagement(site, "UREDIT1");
            // The edit form is filled from the selected row.
            Assert.Contains("value=\"Name UREDIT1\"", browser.Html);
            Press(browser, "ucUserEdit_btnSave", new Dictionary<string, string> {
                { browser.Name("ucUserEdit_txtUsername"), "Edited" }, { browser.Name("ucUserEdit_txtDeptcode"), "D3" },
                { browser.Name("ucUserEdit_txtpwd"), "newpw2" } });

            Assert.Equal("Edited", Scalar("SELECT UserName FROM t_SYS_Users WHERE UserID='UREDIT1'"));
            Assert.Equal("D3", Scalar("SELECT DeptCode FROM t_SYS_Users WHERE UserID='UREDIT1'"));
            // The barcode is not on the edit form and keeps the value User gave it.
            Assert.Equal("BCUREDIT1", Scalar("SELECT Barcode FROM t_SYS_Users WHERE UserID='UREDIT1'"));
            Assert.EndsWith("/WebPage/index.aspx", site.LogIn("UREDIT1", "newpw2").Url);
        }

        [Fact]
        public void ResetPasswordSetsTheSelectedUsersPasswordTo1234()
        {
            User("URRESET1", "before1");
            Browser browser = OpenUserManagement(site, "URRESET1");
            // Reset asks for confirmation; the OK press does the write.
            Press(browser, "btnResetPwd");
            Press(browser, "ucResetPwd_btnOK");

            Assert.Equal(Md5("1234"), Scalar("SELECT EncryptionKey FROM t_SYS_Users WHERE UserID='URRESET1'"));
            // Only the selected user is reset. admin keeps its password, which the other tests'
            // LogIn calls need.
            Assert.Equal(Md5("123456"), Scalar("SELECT EncryptionKey FROM t_SYS_Users WHERE UserID='admin'"));
        }

        [Fact]
        public void DeleteUserRemovesItAndItsRoleLinks()
        {
            User("URDEL1", role: "ADMIN");
            Browser browser = OpenUserManagement(site, "URDEL1");
            Press(browser, "btnDelete");
            // The confirm dialog names the user about to be deleted.
            Assert.Contains("URDEL1", browser.Text("lblDelConfirmMsg"));
            Press(browser, "ucDeleteConfirm_btnOK");

            Assert.DoesNotContain(">URDEL1</td>", browser.Html);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_Users WHERE UserID='URDEL1'")));
            // Deleting a user also removes its role links.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_UserRoleMap_Web WHERE UserID='URDEL1'")));
        }

        #endregion

        #region RoleManagement

        [Fact]
        public void RoleManagementListsSearchesAndAddsRolesAndRefusesADuplicate()
        {
            Role("URLISTR");
            site.Execute(Web, "DELETE FROM t_SYS_RoleList WHERE RoleNo='URADDR'");
            Browser browser = site.LogIn();
            browser.Get("/WebPage/RoleManagement.aspx?ID=41");
            Assert.Contains(">ADMIN</td>", browser.Html);
            Assert.Contains(">URLISTR</td>", browser.Html);
            // Searching by prefix keeps URLISTR and drops ADMIN.
            browser.Post(new Dictionary<string, string> { { browser.Name("txtRolesNo"), "URLIST" } }, eventTarget: browser.Name("lbtnRolesNO"));
            Assert.Contains(">URLISTR</td>", browser.Html);
            Assert.DoesNotContain(">ADMIN</td>", browser.Html);

            var fields = new Dictionary<string, string> {
                { browser.Name("UcRoleAdd_txtRoleNo"), "URADDR" }, { browser.Name("UcRoleAdd_txtRolename"), "Tester" }, { browser.Name("UcRoleAdd_txtNotes"), "first" } };
            // The add form sits in the UcRoleAdd control; its fields are posted with the save
            // press.
            Press(browser, "UcRoleAdd_btnSave", fields);
            Assert.Contains(">URADDR</td>", browser.Html);
            Assert.Equal("Tester", Scalar("SELECT RoleName FROM t_SYS_RoleList WHERE RoleNo='URADDR'"));

            fields[browser.Name("UcRoleAdd_txtRolename")] = "Second";
            // Saving the same role number again, under another name, must be refused.
            Press(browser, "UcRoleAdd_btnSave", fields);
            Assert.Contains("already exists", browser.Text("lblMessage"));
            // The refused save leaves exactly one row for URADDR.
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_RoleList WHERE RoleNo='URADDR'")));
        }

        [Fact]
        public void EditRoleChangesNameAndNotes()
        {
            Role("UREDITR");
            Browser browser = site.LogIn();
            browser.Get("/WebPage/RoleManagement.aspx?ID=41");
            // The role is selected first; the edit dialog works on that selection.
            browser.SelectRow("gvRoleManage", "UREDITR");
            Press(browser, "btnEdit");
            Press(browser, "ucRoleEdit_btnSave", new Dictionary<string, string> {
                { browser.Name("ucRoleEdit_txtRolename"), "Renamed" }, { browser.Name("ucRoleEdit_txtNotes"), "new notes" } });

            Assert.Equal("Renamed", Scalar("SELECT RoleName FROM t_SYS_RoleList WHERE RoleNo='UREDITR'"));
            Assert.Equal("new notes", Scalar("SELECT Notes FROM t_SYS_RoleList WHERE RoleNo='UREDITR'"));
        }

        [Fact]
        public void DeleteRoleWarnsWhileUsersHoldItAndRemovesItsUserLinksAndMenuRights()
        {
            Role("URDELR");
            // Adds a menu right with toolbar right 'A' and a user holding the role, so the delete
            // has links of both kinds to remove.
            site.Execute(Web, "INSERT INTO t_SYS_RoleMenuMap_Web (RoleCode, MenuID, ToolbarAuth) VALUES ('URDELR', 44, 'A')");
            User("URDELRU", role: "URDELR");
            Browser browser = site.LogIn();
            browser.Get("/WebPage/RoleManagement.aspx?ID=41");
            browser.SelectRow("gvRoleManage", "URDELR");
            Press(browser, "btnDelete");
            // The confirm message warns that users hold the role.
            Assert.Contains("assigned to users", browser.Text("lblDelConfirmMsg"));
            Press(browser, "ucDeleteConfirm_btnOK");

            Assert.DoesNotContain(">URDELR</td>", browser.Html);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_RoleList WHERE RoleNo='URDELR'")));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_UserRoleMap_Web WHERE RoleCode='URDELR'")));
            // The deleted role's menu rights are removed too.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_RoleMenuMap_Web WHERE RoleCode='URDELR'")));

            // a search drops the selection: Delete then removes no role the grid no longer shows
            Role("URSRCH1");
            Role("URSRCH2");
            // URSRCH1 gets an older CreateTime than URSRCH2, which Role stamps with the current
            // time.
            site.Execute(Web, "UPDATE t_SYS_RoleList SET CreateTime = '2020-01-01' WHERE RoleNo='URSRCH1'");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtRolesNo"), "URSRCH" } }, eventTarget: browser.Name("lbtnRolesNO"));
            browser.SelectRow("gvRoleManage", "URSRCH1");
            // The second search shows only URSRCH2; the row selected before is no longer in the
            // grid.
            browser.Post(new Dictionary<string, string> { { browser.Name("txtRolesNo"), "URSRCH2" } }, eventTarget: browser.Name("lbtnRolesNO"));
            Press(browser, "btnDelete");
            Press(browser, "ucDeleteConfirm_btnOK");
            // Both roles survive the Delete and OK presses.
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_RoleList WHERE RoleNo IN ('URSRCH1', 'URSRCH2')")));
        }

        #endregion

        #region UserRoles, Roles, PwdModify

        [Fact]
        public void UserRolesGivesAUserARoleAndTakesItAway()
        {
            Role("URGIVE");
            User("URGIVEU");
            Browser browser = site.LogIn();
            browser.Get("/WebPage/UserRoles.aspx?ID=43");
            // The user grid is filtered to the new user before its row is selected.
            browser.Post(new Dictionary<string, string> { { browser.Name("txtUserID"), "URGIVEU" } }, eventTarget: browser.Name("lbtnUserID"));
            browser.SelectRow("gvUserManage", "URGIVEU");
            // The role search runs in the add control's grid. Selecting a row there is what writes
            // the link, as the count right after shows.
            browser.Post(new Dictionary<string, string> { { browser.Name("txtRolessNo"), "URGIVE" } }, eventTarget: browser.Name("lbtnRoles"));
            browser.SelectRow("ucUserRoleAdd$gvRoleManage", "URGIVE");
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_UserRoleMap_Web WHERE UserID='URGIVEU' AND RoleCode='URGIVE'")));
            // After the add, the user grid still shows only the searched user.
            Assert.Contains("URGIVEU", browser.Text("gvUserManage"));
            Assert.DoesNotContain("admin", browser.Text("gvUserManage"));

            browser.SelectRow("gvUserManage", "URGIVEU");
            // Two grids are named gvRoleManage; the naming-container prefix picks the one listing
            // the user's roles, not the add control's.
            browser.SelectRow("cphPageBody$gvRoleManage", "URGIVE");
            Press(browser, "btnDelete");
            Press(browser, "ucDeleteConfirm_btnOK");
            // Deleting the selected link leaves the user with no roles.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_UserRoleMap_Web WHERE UserID='URGIVEU'")));
        }

        [Fact]
        public void ChangeOwnPasswordThenTheUserLogsInWithTheNewOne()
        {
            User("URPWD1", "oldpw1");
            Browser browser = site.LogIn("URPWD1", "oldpw1");
            browser.Get("/WebPage/PwdModify.aspx?ID=40");
            Press(browser, "btnPwdModify", new Dictionary<string, string> {
                { browser.Name("txtPwdOld"), "oldpw1" }, { browser.Name("txtPwd1"), "newpw1" }, { browser.Name("txtPwd2"), "newpw1" } });

            // A successful change sends the user to the login page.
            Assert.EndsWith("/login.aspx", browser.Url.ToLower());
            Assert.Equal(Md5("newpw1"), Scalar("SELECT EncryptionKey FROM t_SYS_Users WHERE UserID='URPWD1'"));
            // The old password now fails and the new one works.
            Assert.EndsWith("/Login.aspx", site.LogIn("URPWD1", "oldpw1").Url);
            Assert.EndsWith("/WebPage/index.aspx", site.LogIn("URPWD1", "newpw1").Url);
        }

        [Fact]
        public void ChangePasswordIsRefusedForAWrongOldPasswordOrADifferentRepeat()
        {
            User("URPWD2", "oldpw2");
            Browser browser = site.LogIn("URPWD2", "oldpw2");
            browser.Get("/WebPage/PwdModify.aspx?ID=40");
            // The page shows the logged-in user's id.
            Assert.Contains("value=\"URPWD2\"", browser.Html);
            Press(browser, "btnPwdModify", new Dictionary<string, string> {
                { browser.Name("txtPwdOld"), "wrong" }, { browser.Name("txtPwd1"), "n2" }, { browser.Name("txtPwd2"), "n2" } });
            // A wrong old password is refused.
            Assert.Contains("old password is incorrect", browser.Text("lblMessage"));

            Press(browser, "btnPwdModify", new Dictionary<string, string> {
                { browser.Name("txtPwdOld"), "oldpw2" }, { browser.Name("txtPwd1"), "n2" }, { browser.Name("txtPwd2"), "n3" } });
            // The new password and its repeat must match.
            Assert.Contains("do not match", browser.Text("lblMessage"));
            // After both refusals, the stored hash is still the MD5 of the old password.
            Assert.Equal(Md5("oldpw2"), Scalar("SELECT EncryptionKey FROM t_SYS_Users WHERE UserID='URPWD2'"));
        }

        [Fact]
        public void RoleMenusAndToolbarRightsDecideTheMenuAndButtonsTheUserSees()
        {
            Role("URRIGHT");
            User("URRIGHTU", "pw9", "URRIGHT");
            Browser user = site.LogIn("URRIGHTU", "pw9");
            // A role with no menu rights gives a menu without the UserManagement link.
            Assert.DoesNotContain("UserManagement.aspx", user.Html);

            Browser admin = site.LogIn();
            admin.Get("/WebPage/Roles.aspx?ID=42");
            // Choosing the role in the dropdown is a postback that loads its menu tree.
            admin.Post(new Dictionary<string, string> { { admin.Name("ddlRoles"), "URRIGHT" } }, eventTarget: admin.Name("ddlRoles"));
            Tick(admin, "treeT", "User management", true);
            Tick(admin, "treeT", "System", true);
            // Ticking two menu nodes writes two menu rights, both with no toolbar right.
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_RoleMenuMap_Web WHERE RoleCode='URRIGHT' AND ToolbarAuth IS NULL")));
            // Finds the postback target and argument of the "User management" node link, whose
            // quotes are HTML-encoded as &#39;. Posting them selects the node, so treeTAuth lists
            // that menu's buttons.
            Match node = Regex.Match(admin.Html, "__doPostBack\\(&#39;([^&]*\\$treeT)&#39;,&#39;([^&]*)&#39;\\)\">User management</a>");
            admin.Post(null, eventTarget: node.Groups[1].Value, eventArgument: node.Groups[2].Value);
            Tick(admin, "treeTAuth", "Add", true);
            // The Add right is stored as ToolbarAuth 'A' on menu 44.
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_SYS_RoleMenuMap_Web WHERE RoleCode='URRIGHT' AND MenuID=44 AND ToolbarAuth='A'")));

            // A fresh login is used so the menu is built from the new rights.
            user = site.LogIn("URRIGHTU", "pw9");
            Assert.Contains("/WebPage/UserManagement.aspx?ID=44", user.Html);
            user.Get("/WebPage/UserManagement.aspx?ID=44");
            // The page lists the granted toolbar codes in the AuthNOs script array.
            Assert.Contains("var AuthNOs = [\"A\"];", user.Html);

            // Unticking Add empties the array on the next page load.
            Tick(admin, "treeTAuth", "Add", false);
            user.Get("/WebPage/UserManagement.aspx?ID=44");
            Assert.Contains("var AuthNOs = [];", user.Html);
            // Unticking the menu node removes the link from the menu of a new login.
            Tick(admin, "treeT", "User management", false);
            user = site.LogIn("URRIGHTU", "pw9");
            Assert.DoesNotContain("UserManagement.aspx", user.Html);
        }

        [Fact]
        public void AButtonTheRoleWithholdsStaysHiddenAfterAPostBack()
        {
            Role("URJS");
            // Menus 4 and 44 get no toolbar right and menu 44 also gets 'A', so the role may add
            // users but holds no other button right.
            foreach (string menu in new[] { "4, NULL", "44, NULL", "44, 'A'" })
                site.Execute(Web, "INSERT INTO t_SYS_RoleMenuMap_Web (RoleCode, MenuID, ToolbarAuth) VALUES ('URJS', " + menu + ")");
            User("URJSU", "pw8", "URJS");
            // The Chrome wrapper logs in as the given user and is disposed at the end of the using
            // block.
            using (var chrome = new Chrome(site, "URJSU", "pw8"))
            {
                chrome.Go("/WebPage/UserManagement.aspx?ID=44");
                chrome.El("txtUserID").SendKeys("URJSU");
                chrome.Click(chrome.El("lbtnUserID"));
                Assert.Equal("URJSU", chrome.Cell("gvUserManage", 0, 0));
                // tr[td] skips the header row, whose cells are th, so the first data row is
                // clicked.
                chrome.Click(chrome.El("gvUserManage").FindElement(By.XPath("./tbody/tr[td]")));

                // After that postback the add trigger is visible and btnDelete is hidden, so the
                // rights are applied again on the reloaded page.
                Assert.True(chrome.Driver.FindElement(By.CssSelector("[data-pop='UserAddPopX']")).Displayed);
                Assert.False(chrome.El("btnDelete").Displayed);
            }
        }

        /// <summary>Ticks or unticks the check box of a tree node (by its text) and posts back, as setTreeNodeNewEvent does.</summary>
        private static void Tick(Browser browser, string tree, string text, bool check)
        {
            // Matches the check box whose name ends in _tree_cs_ plus digits and underscores,
            // directly followed by the link with the node's text. Group 2 succeeds only when the
            // box is already checked.
            Match m = Regex.Match(browser.Html, "<input name=\"([^\"]*_" + tree + "_cs_[0-9_]+)\" type=\"checkbox\"( checked=\"checked\")? /><a[^>]*>" + Regex.Escape(text) + "</a>");
            Assert.True(m.Success, "No node " + text + " in " + tree + "\n" + browser.Html);
            // The node must start in the opposite state, so a tick that would change nothing fails
            // the test.
            Assert.NotEqual(check, m.Groups[2].Success);
            // Ticking posts "on" for the box and unticking posts null; the box itself is the event
            // target.
            browser.Post(new Dictionary<string, string> { { m.Groups[1].Value, check ? "on" : null } }, eventTarget: m.Groups[1].Value);
        }

        #endregion

        [Fact]
        public void WebServiceAnswersSoapCallsForUsersRolesAndMachines()
        {
            Role("URSOAP");
            User("URSOAPU", role: "URSOAP");
            var service = new Browser(site.BaseUrl);
            // sysGetUser with URSOAP returns URSOAPU, so the id is matched by more than exact
            // equality.
            Assert.Contains("URSOAPU", service.Soap("sysGetUser", "<UserID>URSOAP</UserID><isDefault>false</isDefault>"));
            // The user info carries the stored MD5 of pw1, the default password of User.
            Assert.Contains(Md5("pw1"), service.Soap("sysGetUserInfo", "<UserID>URSOAPU</UserID>"));
            Assert.Contains("URSOAP", service.Soap("sysGetRolesByUser", "<UserID>URSOAPU</UserID>"));
            // With an empty body, the user-role call includes the role name that Role stored.
            Assert.Contains("Name URSOAP", service.Soap("sysGetUserRole", ""));
            // Corp 1 lists both machines.
            string machines = service.Soap("sysGetMachineInfo", "<Corp>1</Corp>");
            Assert.Contains("AWS01", machines);
            Assert.Contains("MWS01", machines);
        }
    }
}
