// Stand-in for Plugin.Media (Xam.Plugin.Media): a camera whose "picture" is the file named by
// CrossMedia.PictureFile, written from the app's calls.

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
    }

    public class StoreCameraMediaOptions
    {
        public bool AllowCropping { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    /// <summary>
    /// A taken photo, held in memory. Each call returns a new read-only stream over the bytes.
    /// </summary>
    public class MediaFile
    {
        private readonly byte[] bytes;

        public MediaFile(byte[] bytes)
        {
            this.bytes = bytes ?? throw new ArgumentNullException(nameof(bytes));
        }

        public Stream GetStream() => new MemoryStream(bytes, writable: false);

        /// <summary>
        /// The stand-in camera writes no orientation tag, so the picture needs no rotation.
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() => GetStream();
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public static class CrossMedia
    {
        /// <summary>
        /// Path of the file the stand-in camera "takes". Set by the host; null means no camera.
        /// </summary>
        public static string PictureFile { get; set; }

        public static IMedia Current { get; } = new FileCamera();

        private class FileCamera : IMedia
        {
            public bool IsCameraAvailable => PictureFile is not null && File.Exists(PictureFile);

            public bool IsTakePhotoSupported => IsCameraAvailable;

            /// <summary>
            /// Returns a copy of the picture file's bytes, or null (as if cancelled) when there is no
            /// file. The options are accepted but the bytes are not re-encoded.
            /// </summary>
            public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                string path = PictureFile;
                if (path is null || !File.Exists(path))
                    return null;
                return new MediaFile(await File.ReadAllBytesAsync(path));
            }
        }
    }
}
