/*
 * Describes one OLED message: its text, separate log text, an optional text to remove, a display
 * duration, display counts, a priority and a status flag. Three parameterised constructors and a
 * default one build it; every constructor sets CurrentDisplayAmount to zero, and the parameterised
 * ones replace a zero duration with 1000. ToString lists all eight fields on a single line.
 */
using System;

namespace Echo.Messages.OLED
{
    public class OLEDMessage
    {
        /// <summary>
        /// Declared order gives Critical 0, Normal 1 and Temporary 2, so reordering members changes
        /// their underlying values.
        /// </summary>
        public enum OLEDMessagePriority
        {
            Critical,
            Normal, 
            Temporary
        }

        public string Message;
        public string MessageToRemove;
        public string LogFileData;
        public int DisplayDuration;
        public int DisplayAmount;
        /// <summary>
        /// Set to zero by every constructor; no code in this class changes it afterwards.
        /// </summary>
        public int CurrentDisplayAmount;
        public OLEDMessagePriority Priority;
        public bool ShowStatus;

        /// <summary>
        /// Uses empty strings rather than null, DisplayDuration 1000, DisplayAmount 0, Normal
        /// priority and ShowStatus false.
        /// </summary>
        public OLEDMessage()
        {
            Message = String.Empty;
            MessageToRemove = String.Empty;
            LogFileData = String.Empty;
            DisplayDuration = 1000;
            DisplayAmount = 0;
            CurrentDisplayAmount = 0;
            Priority = OLEDMessagePriority.Normal;
            ShowStatus = false;
        }

        public OLEDMessage(string message,
                           int displayDuration,
                           int displayAmount,
                           OLEDMessagePriority priority,
                           bool showStatus)
        {
            Message = message;
            MessageToRemove = String.Empty;
            // With no separate log text, the message text doubles as LogFileData.
            LogFileData = message;
            // Zero becomes 1000: 0 gives 1000, 250 stays 250, and a negative value passes through
            // unchanged.
            DisplayDuration = displayDuration == 0 ? 1000 : displayDuration;
            DisplayAmount = displayAmount;
            CurrentDisplayAmount = 0;
            Priority = priority;
            ShowStatus = showStatus;
        }

        /// <summary>
        /// Same as the previous constructor except that LogFileData comes from its own argument.
        /// </summary>
        public OLEDMessage(string message,
                           string logFileData,
                           int displayDuration,
                           int displayAmount,
                           OLEDMessagePriority priority,
                           bool showStatus)
        {
            Message = message;
            MessageToRemove = String.Empty;
            LogFileData = logFileData;
            DisplayDuration = displayDuration == 0 ? 1000 : displayDuration;
            DisplayAmount = displayAmount;
            CurrentDisplayAmount = 0;
            Priority = priority;
            ShowStatus = showStatus;
        }

        /// <summary>
        /// The only constructor that sets MessageToRemove; it and logFileData are stored as passed,
        /// including null.
        /// </summary>
        public OLEDMessage(string message,
                           string messageToRemove,
                           string logFileData,
                           int displayDuration,
                           int displayAmount,
                           OLEDMessagePriority priority,
                           bool showStatus)
        {
            Message = message;
            MessageToRemove = messageToRemove;
            LogFileData = logFileData;
            DisplayDuration = displayDuration == 0 ? 1000 : displayDuration;
            DisplayAmount = displayAmount;
            CurrentDisplayAmount = 0;
            Priority = priority;
            ShowStatus = showStatus;
        }

        /// <summary>
        /// Formats every field in declaration order; Priority prints its enum name, for example
        /// Normal.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Message: {0}, MessageToRemove: {1}, LogFileData: {2}, DisplayDuration: {3}, DisplayAmount: {4}, CurrentDisplayAmount: {5}, Priority: {6}, ShowStatus: {7}",
                                 Message,
                                 MessageToRemove,
                                 LogFileData,
                                 DisplayDuration,
                                 DisplayAmount,
                                 CurrentDisplayAmount,
                                 Priority,
                                 ShowStatus);
        }
    }

}
