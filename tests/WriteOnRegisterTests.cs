/*
 * Checks against the current user's real Run key that SetRegistery(true) stores an ArmyProject
 * value naming ArmyProject.exe and SetRegistery(false) removes it.
 */
using Microsoft.Win32;
using Xunit;

namespace ArmyProject.Tests
{
    public class WriteOnRegisterTests
    {
        [Fact]
        public void LaunchAtStartupWritesAndRemovesTheRunValue()
        {
            RegistryKey run = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
            // Passing false avoids an exception when the value is absent, so each run starts
            // without a leftover entry.
            run.DeleteValue("ArmyProject", false);
            WriteOnRegister register = new WriteOnRegister();

            register.SetRegistery(true);
            Assert.Contains("ArmyProject.exe", (string)run.GetValue("ArmyProject"));
            Assert.False(((string)run.GetValue("ArmyProject")).StartsWith("\\"));

            register.SetRegistery(false);
            Assert.Null(run.GetValue("ArmyProject"));
        }
    }
}
