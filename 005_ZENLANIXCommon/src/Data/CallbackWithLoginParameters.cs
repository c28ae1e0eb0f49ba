/*
 * Holds the result code, server message and cookie string of a login call; the UserProxy login
 * methods fill all three through onComplete before returning it.
 */
using System;

namespace ZENLANIX.Common.Data
{
    //Callback class with message and status
    public class CallbackWithLoginParameters
    {
        public int Result { get; set; }
        public String Message { get; set; }
        public String CookieString { get; set; }

        //On Complete
        public void onComplete(int result, String message, String cookieString)
        {
            Result = result;
            Message = message;
            CookieString = cookieString;
        }
    }
}
