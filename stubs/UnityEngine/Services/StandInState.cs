// Stand-in housekeeping, no Unity counterpart: clears the static state of the rendering, audio and service stand-ins (for EngineLoop.Reset).
namespace UnityEngine
{
    internal static class RenderingAudioServicesState
    {
        internal static void ResetState()
        {
            Analytics.Analytics.ResetState();
            Purchasing.StoreStandIn.ResetForTest();
            RenderTexture.active = null;
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }
    }
}
