// Stand-in for the Facebook SDK for Unity (Facebook.Unity): no network, each call answers its callback at once.
using System;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppInviteResult : IResult { }

    public static class FB
    {
        class Result : IShareResult, IAppInviteResult
        {
            public string Error { get { return null; } }
            public bool Cancelled { get { return false; } }
            public string RawResult { get; set; }
            public string PostId { get { return null; } }
        }

        public static void Init() { }

        /// <summary>
        /// Calls back at once, inside this call, with no error, not cancelled and no post id; the
        /// Facebook SDK opens a share dialog and answers after the user closes it.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            if (callback != null) callback(new Result { RawResult = "ShareLink " + contentURL });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                if (callback != null) callback(new Result { RawResult = "AppInvite " + appLinkUrl });
            }
        }
    }
}
