// Stand-in for Prime31's EtceteraBinding (not its code): askForReview shows nothing; it logs the request and
// keeps it where hosts and tests can read it.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraBinding
{
    public class ReviewRequest
    {
        public string title;
        public string message;
        public string url;
    }

    /// <summary>Every askForReview call so far, oldest first.</summary>
    public static readonly List<ReviewRequest> reviewRequests = new List<ReviewRequest>();

    public static void askForReview(string title, string message, string iTunesUrl)
    {
        reviewRequests.Add(new ReviewRequest { title = title, message = message, url = iTunesUrl });
        Debug.Log("askForReview: " + title);
    }
}
