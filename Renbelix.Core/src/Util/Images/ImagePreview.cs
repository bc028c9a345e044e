using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Specialized;

namespace Renbelix.Util.Images {
    //
    // Image file item encapsulation with size control
    //
    public class ImagePreview : IDisposable {

    #region Fields

        // Image status
        public enum Status {
            Okay = 0,
            FileAccessError = 1,
            FileTypeError = 2,
            FileReadError = 3,
            CreateError = 4
        }
        // Actions taken by preview code
        [Flags]
        public enum ActionFlags {
            NoAction = 0x0,
            UnmanagedRead = 0x1,
            ManagedRead = 0x2,
            /// <summary>
            /// LargeFile is 0x3, so setting it also sets the UnmanagedRead and ManagedRead bits;
            /// test it with an equality or a full-mask check, not a single-bit test.
            /// </summary>
            LargeFile = 0x3,
            LargeImage = 0x4,
        }

        /// <summary>
        /// One shared delegate instance passed to every GetThumbnailImage call; GDI+ requires a
        /// callback even though it is never used to abort.
        /// </summary>
        private static Image.GetThumbnailImageAbort imageCallback = new Image.GetThumbnailImageAbort(EmptyCallback);
        // Unmanaged extenal call for loading images
        [DllImport("gdiplus.dll", CharSet = CharSet.Unicode)]
        public static extern int GdipLoadImageFromFile(string filename, out IntPtr image);
        // Recognized image file suffixes
        private static readonly StringCollection imageSuffixes = new StringCollection();

     
        private Status status = Status.Okay;
        private readonly FileInfo file = null;
        private Bitmap image = null;
        private float aspect = 1.0f;
        
        /// <summary>
        /// Flags gathered while reading the file; copied into fullAction at the start of each
        /// CreateImage so actions from one preview do not carry into the next.
        /// </summary>
        private ActionFlags readAction = ActionFlags.NoAction;
        private ActionFlags fullAction = ActionFlags.NoAction;
        private Exception lastError = null;

        private object myLock = new Object();

        // Cached Private Type object (speed optimization)
        private static Type BitmapType      = typeof(Bitmap);

        //Static Properties

        private static bool tryUnmanaged    = true;
        /// <summary>
        /// Static settings are shared by every instance and are read and written without the
        /// instance lock.
        /// </summary>
        private static bool checkSuffixes   = true;
        private static int smallImageMax    = 120;
        /// <summary>
        /// 50 * 1024 * 1024 bytes; files strictly larger than this get the LargeFile flag before a
        /// managed read.
        /// </summary>
        private static int largeFileMax     = 52428800; // 50 meg
        /// <summary>
        /// Floor applied to each scaled preview dimension so neither side drops to zero.
        /// </summary>
        private static int minDimension     = 1;
    #endregion Fields

    #region Methods

        //Constructors
        public ImagePreview(FileInfo file) {
            if(file == null) {
                throw new ArgumentNullException("file");
            }
            this.file = file;
            // A missing file leaves image null, so CreateImage returns null and Size reports
            // Size.Empty.
            if(!file.Exists) {
                status = Status.FileAccessError;
                return;
            }
            // Suffix checking happens before any read, so a file with an unlisted suffix is never
            // opened.
            if(CheckFileSuffixes) {
                if(!IsRecognizedImageType(file.Name)) {
                    status = Status.FileTypeError;
                    return;
                }
            }
            ReadFile();
        }


        /// <summary>
        /// Suffixes of recognized image file types.
        /// </summary>
        /// <value>Recognized image suffixes</value>
        static ImagePreview() {
            // Matching is case-sensitive, so only all-lower and all-upper forms are listed; a
            // mixed-case suffix such as "Jpg" is not recognized.
            string[] suffixArray = new string[] {  "bmp","BMP","gif","GIF","jpg","JPG","jpeg","JPEG","png","PNG","tif","TIF","tiff","TIFF"};

            imageSuffixes.AddRange(suffixArray);
        }


        /// <summary>
        /// Create a preview of approximate pixel dimensions - using default pixel format.
        /// </summary>
        /// <param name="width">Maximum width.</param>
        /// <param name="height">Maximum height.</param>
        /// <returns>New image with maximum dimensions.</returns>
        public Bitmap CreateImage(int width, int height){
            return CreateImage(width, height, PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Create a preview of approximate pixel dimensions.
        /// </summary>
        /// <param name="width">Maximum width.</param>
        /// <param name="height">Maximum height.</param>
        /// <param name="format">Pixel format of new image.</param>
        /// <returns>New image with maximum dimensions.</returns>
        public Bitmap CreateImage(int width, int height, PixelFormat format) {
            Bitmap newImage = null;
            
            // The whole create runs under the instance lock so status, lastError and fullAction
            // stay consistent with the returned bitmap.
            lock(myLock) {
                if(image == null) {
                    return null;
                }

                // Cleared per call so LastException describes only the most recent create.
                lastError = null;
                // Scale to aspect ratio
                if(aspect > 1.0) {
                    width = (int)(width/aspect);
                } else {
                    height = (int)(height*aspect);
                }
                width = Math.Max(width, minDimension);
                height = Math.Max(height, minDimension);

                // Possible errors - zero dimensions
                if(width == 0 || height == 0) {
                    return null;
                }

                // Copy file read actions to latest actions
                fullAction = readAction;
                // Create preview image
                try {
                    // Large targets go straight to a full redraw. Small ones first try
                    // GetThumbnailImage and fall back to a redraw if that throws; the LargeImage
                    // flag then records that the fallback was used.
                    if(IsLargeImage(width, height)) {
                        fullAction |= ActionFlags.LargeImage;
                        newImage = TryResizeImage(image, width, height, format);
                    } else {
                        // Try thumb
                        try {
                            newImage = TryExtractThumb(image, width, height);
                        } catch {
                            fullAction |= ActionFlags.LargeImage;
                            newImage = TryResizeImage(image, width, height, format);
                        }
                    }
                } catch(ApplicationException e) {
                    lastError = e;
                    status = Status.CreateError;
                }
            }
            return newImage;
        }

        /// <summary>
        /// Produces a one-line diagnostic covering status, actions, file, image size and the last
        /// error.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder(512);
            sb.Append("Status: ").Append(status).Append(", Action: ").Append(fullAction);
            // Get file info
            if(file.Exists) {
                try {
                    string name = file.Name;
                    sb.Append(", File: ").Append(name);
                }
                catch {
                    sb.Append(", File: Not accessible");
                }

            } else {
                sb.Append(", File: Does not exist");
            }
            // Get image info
            if(image != null) {
                sb.Append(", Image: Okay").Append(", Size: ").Append(image.Size);
            } else {
                sb.Append(", Image: Not available");
            }
            // Get last error
            if(lastError != null) {
                sb.Append(", Exception: ").Append(lastError.GetType());
                ApplicationException appex = lastError as ApplicationException;
                if(appex != null) {
                    sb.Append(", Detail: ").Append(appex.Message);
                } else {
                    sb.Append(lastError.ToString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Releases the loaded bitmap. Previews returned by CreateImage are separate bitmaps and
        /// are owned by the caller.
        /// </summary>
        public void Dispose() {
            try {
                if(image != null) {
                    image.Dispose();
                }
            } catch(NullReferenceException) {
                // Fail silently - Not even sure if this is necessary
            }
        }

    #endregion Methods

    #region Properties

        // Queries

        /// <summary>
        /// Source file of image.
        /// </summary>
        /// <value>File object used to construct image.</value>
        public FileInfo ImageFile {
            get {
                FileInfo image;
                lock(myLock) {
                    image = file;
                }
                return image;
            }
        }

        /// <summary>
        /// Status of object.
        /// </summary>
        /// <value>Image status.</value>
        public Status ImageStatus {
            get {
                Status s;
                lock(myLock) {
                    s = status;
                }
                return s;
            }
        }

        /// <summary>
        /// All actions taken on preview object.
        /// </summary>
        /// <value>Combination of performed actions.</value>
        public ActionFlags Action {
            get {
                ActionFlags a;
                lock(myLock) {
                    a = fullAction;
                }
                return a;
            }
        }

        /// <summary>
        /// Dimensional aspect ratio (Height/Width).
        /// </summary>
        /// <value>Image aspect ratio.</value>
        public float AspectRatio {
            get {
                float a;
                lock(myLock) {
                    a = aspect;
                }
                return a;
            }
        }

        /// <summary>
        /// Last Exception thrown by object.
        /// </summary>
        /// <value>Exception that occured while manipulating image.</value>
        public Exception LastException {
            get {
                Exception e;
                lock(myLock) {
                    e = lastError;
                }
                return e;
            }
        }

        /// <summary>
        /// Configures preview object to try unmanaged code when reading image files.
        /// </summary>
        /// <value>Enable pinvoke unsafe code.</value>
        public static bool AllowUnmanagedCode {
            get {
                return tryUnmanaged;
            }
            set {
                tryUnmanaged = value;
            }
        }

        /// <summary>
        /// Threshold in pixels for deciding when an image is large (immediately resized.)
        /// </summary>
        /// <value>Maximum dimension in pixels.</value>
        public static int SmallImageMaxPixel {
            get {
                return smallImageMax;
            }
            set {
                smallImageMax = value;
            }
        }

        /// <summary>
        /// Threshold in bytes for deciding when an image file is large.
        /// </summary>
        /// <value>Maximum size in bytes.</value>
        public static int LargeFileMaxSize {
            get {
                return largeFileMax;
            }
            set {
                largeFileMax = value;
            }
        }

        /// <summary>
        /// Preview image checks file suffixes.
        /// </summary>
        /// <value>True if checking suffixes.</value>
        public static bool CheckFileSuffixes {
            get {
                return checkSuffixes;
            }
            set {
                checkSuffixes = value;
            }
        }


        /// <summary>
        /// Parameter order is height then width.
        /// </summary>
        public bool ImageIsSmall(int maxHeight, int maxWidth) {
            Size imageSize = Size;
            return imageSize.Height <= maxHeight && imageSize.Width <= maxWidth;
        }

        public Size Size {
            get {
                Size size;
                lock (myLock) {
                    size = image != null ? image.Size : Size.Empty;
                }
                return size;
            }
        }

        public int Height {
            get {
                return Size.Height;
            }
        }

        public int Width {
            get {
                return Size.Width;
            }
        }

        /// <summary>
        /// Returns true if file size is larger than <see cref="LargeFileMaxSize"/>.
        /// </summary>
        /// <param name="file">File to check for size.</param>
        /// <returns>True if size is larger than LargeFileMaxSize.</returns>
        public static bool IsLargeFile(FileInfo file) {
            if(file == null) {
                throw new ArgumentNullException("file");
            }
            // A file that no longer exists is never reported as large.
            return file.Exists && LargeFileMaxSize < file.Length;
        }

        /// <summary>
        /// Returns true if image is larger than <see cref="SmallImageMaxPixel"/>.
        /// </summary>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        /// <returns>True if image is larger than SmallImageMaxPixel</returns>
        public static bool IsLargeImage(int width, int height) {
            // The image counts as large when either side exceeds the threshold; with the default
            // 120, a 121x10 request is large.
            return (SmallImageMaxPixel < width) || (SmallImageMaxPixel < height);
        }

        /// <summary>
        /// Encode an image using Base 64 - useful for transmission of images in xml text.
        /// </summary>
        public static string Base64Encode( Image image, ImageFormat format ) {
            if(image == null) {
                throw new ArgumentNullException("image");
            }
            if(format == null) {
                throw new ArgumentNullException("format");
            }
  
            // The initial capacity is only a sizing hint; the stream grows as needed.
            using(MemoryStream ms = new MemoryStream(image.Width * image.Height)) {
                
                // Save to memory using the requested format
                image.Save(ms, format);
    
                // Convert the saved bytes to a base 64 string
                
                return Convert.ToBase64String(ms.GetBuffer(), 0, (int)(ms.Length));
            }
        }
    #endregion

    #region Helper Methods


        /// <summary>
        /// Reads image file into memory
        /// </summary>
        private void ReadFile() {
            // Read image file
            try {
                // The native loader is tried first. Its failure is recorded but not fatal, and the
                // managed stream read is tried next.
                if(AllowUnmanagedCode) {
                    try {
                        image = TryUnmanagedRead(file);
                        if(image != null) {
                            readAction |= ActionFlags.UnmanagedRead;
                        }
                    } catch(ApplicationException e) {
                        // Fail silently - try managed read
                        lastError = e;
                    }
                }
                if(image == null) {
                    if(IsLargeFile(file)) {
                        readAction |= ActionFlags.LargeFile;
                    }
                    image = TryManagedRead(file);
                    if(image != null) {
                        readAction |= ActionFlags.ManagedRead;
                    }
                }
            }
            catch (ApplicationException e) {
                lastError = e;
            }

            // Get image file dimension info
            if(image != null) {
                status = Status.Okay;
                if(image.Width > 0 && image.Height > 0) {
                    // Left at 1.0 when either dimension is zero, which avoids a division by zero.
                    aspect = (float) image.Height/(float) image.Width;
                }
            } else {
                // A read failure is reported only through status and lastError; the constructor
                // does not throw.
                status = Status.FileReadError;
            }
        }

        /// <summary>
        /// Loads picture with unmanaged code.
        /// </summary>
        /// <param name="file">Image file to read.</param>
        /// <returns>Image object from file or null.</returns>
        private static Bitmap TryUnmanagedRead(FileInfo file) {
            Bitmap image = null;
            try {
                IntPtr nativeImage = IntPtr.Zero;
                // Get preview image
                if(0 == GdipLoadImageFromFile( file.FullName, out nativeImage)) {
                    try {
                        // Calls the nonpublic Bitmap factory through reflection to wrap the native
                        // GDI+ handle as a Bitmap.
                        image = (Bitmap) BitmapType.InvokeMember("FromGDIplus", BindingFlags.NonPublic|BindingFlags.Static|
                            BindingFlags.InvokeMethod, null, null, new object[] {nativeImage}, 
                            CultureInfo.InvariantCulture);
                    } catch(SecurityException e) {
                        // Nonpublic member access denied
                        AllowUnmanagedCode = false;
                        // A permission failure turns off unmanaged reads process-wide through the
                        // static setting, so later instances skip this path.
                        throw new ApplicationException("No permission to invoke nonpublic member", e);
                    }
                }
            } catch(SecurityException e) {
                AllowUnmanagedCode = false;
                throw new ApplicationException("No permission to run unmanaged code", e);
            } catch(Exception e) {
                throw new ApplicationException("Unexpected exception reading image file.", e);
            }
            return image;
        }

        /// <summary>
        /// Try managed read of file into image.
        /// </summary>
        /// <param name="file">File to read.</param>
        /// <returns>Image object from file or null.</returns>
        private static Bitmap TryManagedRead(FileInfo file) {
            Bitmap image = null;
            try {
                // Try stream.
                 Stream stream = null;
                // The stream is opened outside the inner try. Open failures are wrapped as
                // ApplicationException, while decode failures inside return null.
                stream = file.OpenRead();
                // Try image.
                try {
                    // The decoded image is copied into a new Bitmap before the stream closes,
                    // because a GDI+ bitmap decoded from a stream relies on the stream staying
                    // open.
                    using(stream) {
                        // Read image from file
                        using(Image streamImage = Image.FromStream(stream)) {
                            image = new Bitmap(streamImage);
                        }
                    }
                }
                catch(OutOfMemoryException) {
                    // Fail silently
                } catch(ArgumentException) {
                    // Fail silently
                }
          } catch(Exception e) {
              throw new ApplicationException("Unexpected exception reading image file from stream.", e);
          }
          return image;
        }

        /// <summary>
        /// Attempt to extract an embedded thumbnail from the image.
        /// </summary> 
        private static Bitmap TryExtractThumb(Bitmap image, int width, int height) {
            Bitmap newImage = null;
            try {
                newImage = (Bitmap) image.GetThumbnailImage(width, height, imageCallback, IntPtr.Zero);
            }
            catch(Exception e) {
                throw new ApplicationException("Unexpected exception extracting thumbnail.", e);
            }
            return newImage;
        }

        /// <summary>
        /// Resize a loaded image.
        /// </summary>
        private static Bitmap TryResizeImage(Bitmap image, int width, int height, PixelFormat format) {
            Bitmap newImage = null;
            try {
                newImage = new Bitmap(width, height, format);
                using(Graphics gr = System.Drawing.Graphics.FromImage(newImage)) {
                    gr.DrawImage(image, 
                        new Rectangle(0, 0, width, height),
                        new Rectangle(0, 0, image.Width, image.Height), 
                        GraphicsUnit.Pixel);
                }
            }
            catch(Exception e) {
                if(newImage != null) {
                    newImage.Dispose();
                }
                throw new ApplicationException("Exception resizing image.", e);
            }
            return newImage;
        }

        /// <summary>
        /// Empty callback for thumbnail request.
        /// </summary>
        /// 
        private static bool EmptyCallback() {
            return false;
        }

        /// <summary>
        /// Checks file name for recognized image suffix.  See <see cref="imageSuffixes"/>.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns>True if file name suffix is recognized image type.</returns>
        public static bool IsRecognizedImageType(string fileName) {
            bool suffixRecognized = false;
            int suffixStart = fileName.LastIndexOf('.');
            // suffixStart is at most Length-1, so the second test never fails; a trailing dot
            // gives an empty suffix, which is not in the list.
            if(suffixStart != -1 && suffixStart != fileName.Length) {
                suffixRecognized = imageSuffixes.Contains(fileName.Substring(suffixStart+1));
            }
            return suffixRecognized;
        }
        #endregion
    }
}
