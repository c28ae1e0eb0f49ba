/*
 * Wraps a CallbackWithLoginParameters object as standard event arguments, so it can be raised
 * through a .NET event; it is stored once at construction and exposed read-only.
 */
using System;
using ZENLANIX.Common.Data;
using ZENLANIX.Common;

namespace ZENLANIX.Common.Schema
{
    public class CallbackWithLoginParametersEventArgs : EventArgs
    { 
        ZENLANIX.Common.Data.CallbackWithLoginParameters m_cb;
           
        public CallbackWithLoginParametersEventArgs(ZENLANIX.Common.Data.CallbackWithLoginParameters cb)
        {
            m_cb = cb;
          
        }

        public ZENLANIX.Common.Data.CallbackWithLoginParameters CallbackWithLoginParameters
        {
            get
            {
                return m_cb;

            }
        }


    }
}
