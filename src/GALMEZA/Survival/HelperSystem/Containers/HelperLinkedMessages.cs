/*
 * Holds a fixed static table that maps each workbench-placed message to the messages linked to it.
 * GetLinkedMessages looks up a message type and returns its linked list, or null when the type has
 * no entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.Survival.HelperSystem.Containers
{
    public static class HelperLinkedMessages
    {
        internal class LinkedMessage
        {
            public HelperMessageType MessageType;
            public List<HelperMessageType> LinkedMessages;
        }

        private static List<LinkedMessage> _messages = new List<LinkedMessage>()
        {
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchEatPlaced,
                LinkedMessages = new List<HelperMessageType>(){ HelperMessageType.InventoryOpenEat}
            },
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchSmithyPlaced,
                LinkedMessages = new List<HelperMessageType>(){ HelperMessageType.InventoryOpenWeapons}
            },
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchWoodPlaced,
                LinkedMessages = new List<HelperMessageType>(){ HelperMessageType.InventoryOpenConstructions}
            }
        };

        public static List<HelperMessageType> GetLinkedMessages(HelperMessageType message)
        {
            // Find returns the first matching entry, so a duplicate MessageType later in the table
            // would never be used.
            var linkedMessage = _messages.Find(msg => msg.MessageType == message);

            // The stored list itself is returned, so a caller that changes it changes the table.
            // Types with no entry give null.
            return linkedMessage?.LinkedMessages;
        }
    }
}
