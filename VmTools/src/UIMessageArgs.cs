using System;

namespace VmTools
{
    /// <summary>
    /// Class UIMessageArgs.
    /// </summary>
    public class UIMessageArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UIMessageArgs" /> is success.
        /// </summary>
        /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
        public bool Success { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="UIMessageArgs" /> class.
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <param name="message">The message.</param>
        public UIMessageArgs(bool success, string message)
        {
            // The parameterless constructor leaves Success true and Message null; this one sets
            // both explicitly.
            Success = success;
            Message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UIMessageArgs"/> class.
        /// </summary>
        public UIMessageArgs() { }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}
