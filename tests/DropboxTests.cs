/*
 * Checks signing in to Dropbox and backing the tasks up, with DROPBOX_FOLDER pointing the upload
 * at a local folder the test can read. Signing in stores a token in application settings, and that
 * token must stay the same after navigating away and back.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Emulator;
using Xunit;

namespace ToDoList.Tests
{
    public class DropboxTests
    {
        [Fact]
        public void SigningInStoresTheTokensAndBackUpWritesALinePerTask()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("DROPBOX_FOLDER", folder);
            Device phone = Phone.Start();

            Assert.Contains("LoggedMSG: You are signed in.\nbuttonLoggedMSG: [Back up tasks]", phone.Does("tap Dropbox", "show"));
            string token = IsolatedStorageSettings.ApplicationSettings["Token"].ToString();
            phone.Does("tap Back up tasks");

            // The backup holds one line per task, so the 4 seeded tasks give 4 lines.
            string[] lines = File.ReadAllLines(Path.Combine(folder, "TaskManagerWP7", "TaskManagerBackUp.txt"));
            Assert.Equal(4, lines.Length);
            Assert.StartsWith("Id: 2,Title: 尝试使用提醒我,Details: 提醒我", lines[1]);
            Assert.EndsWith(",Tag: 待办,Important: ,Date: 02/07/2012 02:14 PM;", lines[1]);
            // Returning to the page through settings still shows the signed-in message, and the
            // token is compared with the one read earlier.
            Assert.Contains("LoggedMSG: You are signed in.", phone.Does("back", "tap settings", "tap button1", "show"));
            Assert.Equal(token, IsolatedStorageSettings.ApplicationSettings["Token"].ToString());
        }

        [Fact]
        public void AFailedUploadShowsItsMessage()
        {
            // GetTempFileName returns a file rather than a folder, so writing the backup under it
            // fails and the app shows its upload error.
            Environment.SetEnvironmentVariable("DROPBOX_FOLDER", Path.GetTempFileName());

            Assert.Contains("message: Upload Error Happened please try again later.", Phone.Start().Does("tap Dropbox", "tap Back up tasks"));
        }
    }
}
