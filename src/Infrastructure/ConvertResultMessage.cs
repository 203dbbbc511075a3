using System;

using CommunityToolkit.Mvvm.Messaging.Messages;

using UiPathCnv.Business.Sherpa;

namespace UiPathCnv.Infrastructure
{
    /// <summary>
    /// Convert result message.
    /// </summary>
    public class ConvertResultMessage : ValueChangedMessage<(string logText, string projectFilePath)>
    {
        /// <summary>
        /// Carries the log text together with the project file path as one tuple value.
        /// </summary>
        public ConvertResultMessage((string logText, string projectFilePath) log) 
            : base(log)
        {
        }
    }
}
