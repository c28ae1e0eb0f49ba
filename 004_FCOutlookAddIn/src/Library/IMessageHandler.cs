namespace FC_Outlook_AddIn.Library
{
    /// <summary>
    /// A form that receives the codes outside 1901-1999 sent through AddinModule.SendMessage; the
    /// matching MessageItem, if any, is read from MessageQueue under the same code.
    /// </summary>
    public interface IMessageHandler
    {
        void ProcessMessage(int code);
    }
}
