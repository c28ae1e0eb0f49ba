/*
 * Holds a call's outcome as a success flag, an integer result and a message; both onComplete
 * overloads keep Success and Result consistent and set IsComplete.
 */
using System;

namespace ZENLANIX.Common.Data
{
    //Callback class with message and status
    public class CallbackWithMessage
    {
        public Boolean Success { get; set; }
        public String Message { get; set; }
        public int Result { get; set; }
        public Boolean IsComplete { get; set; }

        //On Complete
        public void onComplete(Boolean success, String message)
        {
            Success = success;
            Result = success ? 1 : 0;
            Message = message;
            IsComplete = true;
        }

        public void onComplete(int result, String message)
        {
            // Only a positive result counts as success, so 0 and negative codes such as -1 give
            // Success false.
            Success = result > 0 ? true : false;
            Result = result;
            Message = message;
            IsComplete = true;
        }
    }
}
