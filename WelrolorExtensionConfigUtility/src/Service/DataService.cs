/*
 * Keeps an in-memory list of messages, numbering each from a counter that starts again at 1 once
 * the list becomes empty.
 */
using System.Collections.Generic;
using WelrolorExtensionConfigUtility.Model;

namespace WelrolorExtensionConfigUtility.Service
{
    internal class DataService
    {
        private int _messageID;

        public List<MessageModel> _messageModelList;

        public DataService()
        {
            this._messageID = 1;
            this._messageModelList = new List<MessageModel>();
        }

        public void AddMessage(string message)
        {
            // Post-increment gives this message the current counter value, then advances it.
            this._messageModelList.Add(new MessageModel { ID = _messageID++, Message = message });
        }

        public void DeleteMessage(int id)
        {
            // If no message has this ID, FindIndex gives -1 and RemoveAt throws
            // ArgumentOutOfRangeException.
            this._messageModelList.RemoveAt(_messageModelList.FindIndex(m => { return m.ID == id; }));

            // Example: add A (1) and B (2). Delete both and the next message gets 1; delete only
            // one and it gets 3.
            if (_messageModelList.Count == 0)
            {
                _messageID = 1;
            }
        }

        public List<MessageModel> GetMessages()
        {
            // This returns the stored list itself, so changes made by callers alter the service's
            // messages.
            return this._messageModelList;
        }
    }
}
