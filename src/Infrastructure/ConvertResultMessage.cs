using System;

using CommunityToolkit.Mvvm.Messaging.Messages;

using UiPathCnv.Business.Sherpa;

namespace UiPathCnv.Infrastructure
{
    /// <summary>
    /// Convert result message.
    /// </summary>
    public class ConvertResultMessage : ValueChangedMessage<(string sherpaProjectFilePath, string logText)>
    {
        /// <summary>
        /// Carries the project file path together with its log text as one tuple value.
        /// </summary>
        public ConvertResultMessage((string sherpaProjectFilePath, string logText) log) 
            : base(log)
        {
        }
    }
}
