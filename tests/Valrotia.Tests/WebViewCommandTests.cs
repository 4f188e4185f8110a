using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xunit;
using Access = Valrotia.DataHubWebView.Literals.DataHubSecurity.Access;
using Cmd = global::DataHubWebView;
using Names = Valrotia.DataHubWebView.Literals.DataHubSecurity.Group.Permission;
using Permission = Valrotia.DataHub.Serialization.Permission;
using PermissionType = Valrotia.DataHub.Security.PermissionType;

namespace Valrotia.Tests
{
    /// <summary>
    /// The editor commands' permission gate and undo stack (001), beneath the windows. The commands
    /// themselves, UndoService and PermissionManagement do not load under Mono: WebViewCommand holds
    /// an EditCanvas (a WPF Canvas), UndoService's stacks hold UndoableWebViewCommands, and
    /// PermissionManagement's type initializer checks every defined command through PageConfig,
    /// which holds a WPF DataGridRow. What the gate and the stack rest on is tested here.
    /// </summary>
    public class WebViewCommandTests
    {
        [Fact]
        public void PermissionAttributesTellTheGateWhatToCheck()
        {
            // The design-mode banner commands need both DataHub permissions, with no page context.
            var dataHub = new Cmd.RequiresAllDataHubPermissionsAttribute(Names.WebView_DesignMode, Names.WebView_DesignMode_ChangeOptions);
            Assert.Equal(PermissionType.DataHub, dataHub.PermissionType);
            Assert.True(dataHub.RequiresAll && !dataHub.RequiresAny && !dataHub.RequiresContext);
            Assert.Equal(new[] { "WebView_DesignMode", "WebView_DesignMode_ChangeOptions" }, dataHub.Permissions);

            // Page edits need either web permission in the page's permission context.
            var web = new Cmd.RequiresAnyContextWebPermissionsAttribute(Names.WebDesignMode_EditPage, Names.WebDesignMode_EditOtherOwnerPage);
            Assert.Equal(PermissionType.Web, web.PermissionType);
            Assert.True(web.RequiresAny && web.RequiresContext && !web.RequiresAll);
            Assert.Equal(new[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" }, web.Permissions);
            // A context permission is looked up under the page folder's key (the data domain
            // counts only for data permissions).
            var granted = new Permission { PermissionType = "Web", WebPath = "/Content/Plant", Name = "WebDesignMode_EditPage", Value = "1" };
            Assert.Equal(granted.Key, Permission.GetKey(PermissionType.Web, "d", "/Content/Plant", web.Permissions[0]));
            Assert.True(granted.IsPermitted);

            var data = new Cmd.RequiresAllDataPermissionsAttribute(Access.WritePoint);
            Assert.Equal(PermissionType.Data, data.PermissionType);
            Assert.Equal("WritePoint", data.Permissions.Single());
        }

        [Fact]
        public void UndoStackGivesBackTheLastCommandFirstAndReportsEachChange()
        {
            var stack = new Cmd.Core.ObservableStack<string>();
            var changes = new List<NotifyCollectionChangedAction>();
            stack.CollectionChanged += (s, e) => changes.Add(e.Action);

            stack.Push("move");
            stack.Push("group");
            // Enumeration runs from the top, as UndoService's stack update walks it.
            Assert.Equal(new[] { "group", "move" }, stack.ToArray());
            Assert.Equal("group", stack.Pop());
            stack.Clear();

            Assert.Empty(stack);
            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset }, changes.ToArray());
        }
    }
}
