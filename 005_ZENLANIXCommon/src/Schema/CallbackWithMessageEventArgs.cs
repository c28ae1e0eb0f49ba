/*
 * Carries a CallbackWithMessage object as event data; it is set once by the constructor and read
 * back through a getter method rather than a property.
 */
using System;
using ZENLANIX.Common.Data;
using ZENLANIX.Common;

namespace ZENLANIX.Common.Schema
{
    public class CallbackWithMessageEventArgs : EventArgs
    { 
        ZENLANIX.Common.Data.CallbackWithMessage m_cb;
           
        public CallbackWithMessageEventArgs(ZENLANIX.Common.Data.CallbackWithMessage cb)
        {
            m_cb = cb;
          
        }

        public ZENLANIX.Common.Data.CallbackWithMessage getCallbackWithMessage()
        {
            return m_cb;
        }


    }
}
