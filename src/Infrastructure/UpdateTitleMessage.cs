/*
 * Message for the toolkit messenger that carries a title string as its single value for
 * recipients.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

using UiPathCnv.Business.Sherpa;

namespace UiPathCnv.Infrastructure
{
    /// <summary>
    /// Update title message.
    /// </summary>
    public class UpdateTitleMessage : ValueChangedMessage<string>
    {
        public UpdateTitleMessage(string title)
            : base(title)
        {
        }
    }
}
