using System;

namespace GalraLin.Internal
{
    /// <summary>
    /// The key under which a request's reply is handed back.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ResponseIdAttribute : Attribute
    {
        public string responseId { get; private set; }

        public ResponseIdAttribute(string responseId)
        {
            this.responseId = responseId;
        }
    }
}
