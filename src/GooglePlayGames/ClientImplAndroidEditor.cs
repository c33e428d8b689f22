/*
 * Declares internal GooglePlayGames contracts. These are a factory for platform configuration and
 * token clients, a client that reads account email and tokens, and a progress-report callback.
 */
using System;
using GooglePlayGames.Android;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using UnityEngine;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames {
    internal interface IClientImpl {
        PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient();
    }

    internal interface TokenClient {
        string GetEmail();

        string GetAccessToken();

        string GetAuthorizationCode(string serverClientId);

        string GetIdToken(string serverClientId);
    }

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
