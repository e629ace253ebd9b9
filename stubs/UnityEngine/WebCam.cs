// Stand-in for the device's cameras (Unity's WebCamTexture): a back and a front camera. Nothing is
// filmed: what the cameras see is what a test shows them (WebCamTexture.Show), blank until then.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        private static Color32[] seen;
        private static int seenWidth, seenHeight;
        private readonly int requestedWidth, requestedHeight;

        public static WebCamDevice[] devices
        {
            get
            {
                return new[]
                {
                    new WebCamDevice { name = "back", isFrontFacing = false },
                    new WebCamDevice { name = "front", isFrontFacing = true }
                };
            }
        }

        /// <summary>Not Unity's: what the cameras see from now on, a picture of the given size.</summary>
        public static void Show(Color32[] pixels, int width, int height)
        {
            seen = pixels;
            seenWidth = width;
            seenHeight = height;
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            name = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
        }

        public bool isPlaying { get; private set; }

        public int width { get { return seen != null ? seenWidth : requestedWidth; } }

        public int height { get { return seen != null ? seenHeight : requestedHeight; } }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        /// <summary>The current frame; blank while the camera is stopped or sees nothing.</summary>
        public Color32[] GetPixels32()
        {
            return isPlaying && seen != null ? (Color32[])seen.Clone() : new Color32[width * height];
        }
    }
}
