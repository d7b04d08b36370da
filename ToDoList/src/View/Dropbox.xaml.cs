/*
 * Signs the user in to Dropbox through an embedded browser and backs up every task in the local
 * database as one text file. On first use, when neither "Token" nor "Secret" is in application
 * settings, the constructor fetches a request token and opens the authorize page. Each later page
 * load then asks for an access token, saves it to settings and builds a client from it. Otherwise
 * the constructor builds the client from the saved pair and shows the signed-in message instead of
 * the browser. The backup button relies on _client already holding a login.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using DropNet;
using DropNet.Exceptions;
using DropNet.Models;
using System.Text;
using RestSharp;
using ToDoList.Model;
using System.ComponentModel;
using System.Collections.Generic;
namespace ToDoList.View
{
    public partial class Dropbox : PhoneApplicationPage
    {
        /// <summary>
        /// The context lives as long as the page and reads the same database file that the edit
        /// page uses.
        /// </summary>
        private TablesDataContext context = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';");
        private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        public Dropbox()
        {
            InitializeComponent();
            // This first client only asks for a request token, and each branch below replaces it.
            _client = new DropNetClient("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET");

            if (!settings.Contains("Secret") && !settings.Contains("Token"))
            {
                _client.GetTokenAsync(userToken =>
                {
                    // The request token is kept only by the client: the settings get the access
                    // token once the user has authorized, and a later visit that finds them treats
                    // the user as signed in.
                    _client = new DropNetClient("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET");
                    _client.UserLogin = new UserLogin() { Token = userToken.Token, Secret = userToken.Secret };

                    // The authorize page is built from the request token just set, and it names
                    // the page the browser goes to after the user answers.
                    string url = _client.BuildAuthorizeUrl("http://login.example/callback.htm");

                    // The callback may run off the UI thread, so the browser is reached through the
                    // dispatcher.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // The handler is attached before navigating so the first load is seen, and
                        // it stays attached, so every later load also requests an access token.
                        loginBrowser.LoadCompleted += loginBrowser_LoadCompleted;
                        loginBrowser.Navigate(new Uri(url));
                    });
                },
                    error =>
                    {
                        // Errors are also shown through the dispatcher, since the callback may not
                        // run on the UI thread.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            MessageBox.Show(error.Message);
                        });
                    });
            }
            else
            {
                _client = new DropNetClient("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET");
                // Rebuilds the login from the saved access token, so no browser step is needed.
                _client.UserLogin = new UserLogin() { Token = settings["Token"].ToString(), Secret = settings["Secret"].ToString() };

                loginBrowser.Visibility = System.Windows.Visibility.Collapsed;
                LoggedMSG.Visibility = System.Windows.Visibility.Visible;
                buttonLoggedMSG.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs after every page the browser finishes loading, including the authorize page before
        /// the user answers. The error handler is empty, so a failed request leaves the browser
        /// shown and the next load tries again.
        /// </summary>
        void loginBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            _client.GetAccessTokenAsync(response =>
                                            {
                                                // The saved access pair replaces the request token,
                                                // and a new client is built with it for later calls.
                                                settings["Secret"] = response.Secret;
                                                settings["Token"] = response.Token;

                                                _client = new DropNetClient("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET");

                                                _client.UserLogin = new UserLogin() { Token = settings["Token"].ToString(), Secret = settings["Secret"].ToString() };

                                                // The panel switch goes through the dispatcher,
                                                // since the response callback may run off the UI
                                                // thread.
                                                Deployment.Current.Dispatcher.BeginInvoke(() =>
                                                {
                                                    loginBrowser.Visibility = System.Windows.Visibility.Collapsed;
                                                    LoggedMSG.Visibility = System.Windows.Visibility.Visible;
                                                    buttonLoggedMSG.Visibility = System.Windows.Visibility.Visible;
                                                });
                                            },
                                          error => { });
        }
        // Backup
        public string stringTask;
        /// <summary>
        /// Writes each task as one line, e.g. "Id: 3,Title: Milk,Details: ,Tag: Home,Important:
        /// !,Date: ...;" where null fields print as empty, and uploads the text as a single file.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // The folder request is not awaited, so the upload below starts at once without
            // waiting for it.
            _client.CreateFolderAsync("TaskManagerWP7", s => { }, ee => { });  //如果成功了，那么以后再创建，就会报错，never mind
            List<Tasks> dblist = context.Task.ToList();
            // The string is reset so that repeated taps do not add to an earlier backup.
            stringTask = "";
            foreach (var task in dblist)
            {
                stringTask += "Id: " + task.Id + ",Title: " + task.Title + ",Details: " + task.Details + ",Tag: " + task.Tag + ",Important: " + task.LineImportant + ",Date: " + task.Date + ";\n";
            }
            //将string类型字符串转化为byte[]
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] data = encoding.GetBytes(stringTask);
            // Upload

            _client.UploadFileAsync("/TaskManagerWP7", "TaskManagerBackUp.txt", data,
                success => { },    //上传成功要干嘛
                error => { Deployment.Current.Dispatcher.BeginInvoke(() => MessageBox.Show("Upload Error Happened please try again later.")); }   //上传失败要干嘛
                );
        }

        bool _isLoggedIn = false;
        string _email;
        string _password;
        private PropertyChangedEventHandler PropertyChanged;
        private DropNetClient dropboxClient;
        /// <summary>
        /// This client is replaced at each sign-in step, and the backup uses whichever instance is
        /// current.
        /// </summary>
        private DropNetClient _client;
        public string UserSecret;
        public string UserToken;
    }
}
