/*
 * Checks ClRegEdit against the current user's registry key that all tests share.
 */
using Microsoft.Win32;
using RenraNia.RegEdit;
using Xunit;

namespace RenraNia.Tests;

public class RegEditTests
{
    [Fact]
    public void MissingSettingKeepsItsFirstDefaultAndIntegersReadBack()
    {
        // Removing the value makes the first read find it missing, and false keeps a missing value
        // from throwing.
        Registry.CurrentUser.CreateSubKey(@"SOFTWARE\RenraNia\RENVATRA").DeleteValue("TestSetting", false);

        Assert.Equal("first", ClRegEdit.ReadStringValue("TestSetting", "first"));
        Assert.Equal("first", ClRegEdit.ReadStringValue("TestSetting", "second"));

        ClRegEdit.WriteIntegerValue("TestSetting", 4711);
        Assert.Equal(4711, ClRegEdit.ReadIntegerValue("TestSetting", 0));
    }
}
