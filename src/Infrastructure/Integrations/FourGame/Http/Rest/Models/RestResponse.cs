using System;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Models
{
    /// <summary>
    /// An answer of a 4game REST call. Content is read only from a successful answer; RawContent
    /// holds the body either way, and Location the redirect target when there is one.
    /// </summary>
    internal sealed class RestResponse<T>
    {
        public RestResponse(bool isSuccess, T content, string rawContent, Uri location)
        {
            IsSuccess = isSuccess;
            Content = content;
            RawContent = rawContent;
            Location = location;
        }

        public bool IsSuccess { get; }
        public T Content { get; }
        public string RawContent { get; }
        public Uri Location { get; }
    }
}
