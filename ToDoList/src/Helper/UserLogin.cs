/*
 * Holds a token and its secret as two settable strings.
 */
using RestSharp;

namespace ToDoList.Helper
{
    public class UserLogin
    {
        public string Token { get; set; }
        public string Secret { get; set; }
    }

}
