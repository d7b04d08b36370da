/*
 * Event data that carries a count and a total, plus an optional error and a flag for it; the
 * constructor sets only Count and Total.
 */
using System;
using DropNet.Models;
using System.Windows;
using Microsoft.Phone.Net.NetworkInformation;
using DropNet.Exceptions;


namespace ToDoList.Helper
{
    public class DownloadEventArgs : EventArgs
    {

        public int Count { get; set; }
        public int Total { get; set; }
        public Exception Error { get; set; }
        public bool IsError { get; set; }

        /// <summary>
        /// Error stays null and IsError stays false until a caller sets them.
        /// </summary>
        public DownloadEventArgs(int i, int j)
        {
            this.Count = i;
            this.Total = j;
        }
    }
}
