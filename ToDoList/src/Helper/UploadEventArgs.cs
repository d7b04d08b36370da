/*
 * Event data that carries one count and an optional error with a flag; the constructor sets only
 * Count, so Error starts null and IsError false.
 */
using System;
using RestSharp;
using System.Windows;
using DropNet;
using DropNet.Exceptions;
using DropNet.Models;
using Microsoft.Phone.Net.NetworkInformation;

namespace ToDoList.Helper
{
    public class UploadEventArgs : EventArgs
    {
        public int Count { get; set; }
        public Exception Error { get; set; }
        public bool IsError { get; set; }

        public UploadEventArgs(int i)
        {
            this.Count = i;
        }
    }
}
