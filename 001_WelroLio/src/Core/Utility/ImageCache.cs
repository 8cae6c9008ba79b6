using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using WelroLio.Core.Config;
using WelroLio.UI.Core;

namespace WelroLio.Core.Utility
{
  /// <summary>
  /// Cache of images and icons used throughout this app. The primary reason for having this is
  /// that this library needs to reference images and icons located outside of this assembly.
  /// This means that Source URLs to access these resources must fully qualify accesses with
  /// assembly name. We don't hardcode references to those assemblies here.
  /// </summary>
  [InjectedSingleton]
  public class ImageCache : IImageCache
  {
    public const string DefaultImageRelativePath = @"UI/Resources/Images";

    /// <summary>
    /// The pack URI names the assembly explicitly, so images in other assemblies resolve without a
    /// compile-time reference.
    /// </summary>
    private const string ImageResourcePathAbsoluteFormat = "pack://application:,,,/{0};component/{1}/{2}";
    private const string ImageResourcePathRelativeFormat = "/{0};component/{1}/{2}";

    private readonly IDispatcherWrapper _dispatcherWrapper;
    private readonly ILogger _logger;

    private readonly Dictionary<string, BitmapImage> _imageDict;
    private readonly Dictionary<string, BitmapFrame> _iconDict;

    private readonly object _lockObject = new object(); // lock specific to image caches so creating new private
    // access to images/icons doesn't block access to other code that also uses DispatcherWrapper.

    /// <summary>
    /// Constructor for ImageCache. It references image and icon locations.
    /// </summary>
    /// <param name="dispatcherWrapper">Dispatcher wrapper.</param>
    /// <param name="logger">Error logger.</param>
    public ImageCache(IDispatcherWrapper dispatcherWrapper, ILogger logger)
    {
      _dispatcherWrapper = dispatcherWrapper;
      _logger = logger;
      _imageDict = new Dictionary<string, BitmapImage>();
      _iconDict = new Dictionary<string, BitmapFrame>();
    }

    /// <summary>
    /// The relative form is used only as a fallback when building the absolute URI throws.
    /// </summary>
    private static Uri BuildImageUri(string assemblyName, string imageRelativePath, 
      string imageName, bool useRelativeFormat)
    {
      // using the format string reduces garbage generation
      string imageFormat = useRelativeFormat ? 
        ImageResourcePathRelativeFormat : ImageResourcePathAbsoluteFormat;
      UriKind uriKind = useRelativeFormat ? UriKind.Relative : UriKind.Absolute;
      return new Uri(string.Format(imageFormat, assemblyName, imageRelativePath, imageName), uriKind);
    }

    /// <summary>
    /// Returns an image source for the given image name. This implementation makes no guarantee about
    /// the size multiple, but all images returned are one size multiple.
    /// </summary>
    /// <param name="imageRelativePath">Path to directory containing image name.</param>
    /// <param name="imageName">The file path relative to your app's root directory, for example "/Images/image.png".</param>
    /// <returns>BitmapImage object.</returns>
    public BitmapImage GetImage(string imageRelativePath, string imageName)
    {
      // just get the executing assembly and use normal call
      var imageSourceAssembly = Assembly.GetExecutingAssembly();
      return GetImage(imageSourceAssembly, imageRelativePath, imageName);
    }

    /// <summary>
    /// Convenience method to call GetImage with the default relative path.
    /// </summary>
    /// <param name="imageName">The file path relative to your app's root directory, for example "/Images/image.png".</param>
    /// <returns>BitmapImage object.</returns>
    public BitmapImage GetImage(string imageName)
    {
      return GetImage(Assembly.GetExecutingAssembly(), DefaultImageRelativePath, imageName);
    }

    /// <summary>
    /// Convenience method to call GetImage using the calling assembly.
    /// </summary>
    /// <param name="imageRelativePath">Path to directory containing image name.</param>
    /// <param name="imageName">The file path relative to your app's root directory, for example "/Images/image.png".</param>
    /// <returns>BitmapImage object.</returns>
    public BitmapImage GetImageFromCallingAssembly(string imageRelativePath, string imageName)
    {
      // gets executing assembly of the caller
      var imageSourceAssembly = Assembly.GetCallingAssembly();
      return GetImage(imageSourceAssembly, imageRelativePath, imageName);
    }

    /// <summary>
    /// Convenience method to call GetImage using the calling assembly with the default relative path.
    /// </summary>
    /// <param name="imageName">The file path relative to your app's root directory, for example "/Images/image.png".</param>
    /// <returns>BitmapImage object.</returns>
    public BitmapImage GetImageFromCallingAssembly(string imageName)
    {
      // gets executing assembly of the caller
      var imageSourceAssembly = Assembly.GetCallingAssembly();
      return GetImage(imageSourceAssembly, DefaultImageRelativePath, imageName);
    }

    /// <summary>
    /// Returns an image source for the given image name. This implementation makes no guarantee about
    /// the size multiple, but all images returned are one size multiple.
    /// </summary>
    /// <param name="imageSourceAssembly">Assembly containing images.</param>
    /// <param name="imageRelativePath">Path to directory containing image name.</param>
    /// <param name="imageName">The file path relative to your app's root directory, for example "/Images/image.png".</param>
    /// <returns>BitmapImage object.</returns>
    public BitmapImage GetImage(Assembly imageSourceAssembly, string imageRelativePath, string imageName)
    {
      var assemblyName = imageSourceAssembly.GetName().Name;
      return GetImage(assemblyName, imageRelativePath, imageName);
    }

    /// <summary>
    /// Returns an image source for the given image name. This implementation makes no guarantee about
    /// the size multiple, but all images returned are one size multiple.
    /// </summary>
    /// <param name="imageSourceAssemblyName">Name of the assembly containing images. Look at .csproj for 'AssemblyName' element. </param>
    /// <param name="imageRelativePath">Path to directory containing images, relative to root directory of the assembly.</param>
    /// <param name="imageName">Name of the image.</param>
    /// <returns>BitmapImage object.</returns>
    public BitmapImage GetImage(string imageSourceAssemblyName, string imageRelativePath, string imageName)
    {
      // BitmapImage is created on the dispatcher thread, so images can be requested from any
      // thread.
      return _dispatcherWrapper.SafeDispatch(() => GetImageOnMainThread(imageSourceAssemblyName, imageRelativePath, imageName));
    }

    private BitmapImage GetImageOnMainThread(string assemblyName, string imageRelativePath, string imageName)
    {
      lock(_lockObject)
      {
        // The cache key combines assembly, folder and image name, so each source is cached apart.
        var imageKey = string.Format(ImageResourcePathRelativeFormat, assemblyName, imageRelativePath, imageName);
        if (!_imageDict.ContainsKey(imageKey))
        {
          Uri imageUri;
          try
          {
            imageUri = BuildImageUri(assemblyName, imageRelativePath, imageName, false);
          }
          catch (UriFormatException e)
          {
            _logger.DebugFormat("Problem loading image [{0}]:{1}{2}", imageName, Environment.NewLine, e);
            imageUri = BuildImageUri(assemblyName, imageRelativePath, imageName, true);
          }
          catch (Exception e)
          {
            _logger.ErrorFormat("Error loading image [{0}]:{1}{2}", imageName, Environment.NewLine, e);
            // Failures return null and cache nothing, so a later call tries again.
            return null;
          }
          try
          {
            var image = new BitmapImage(imageUri);
            // Only a successfully created image is cached.
            _imageDict.Add(imageKey, image);
            return image;
          }
          catch (Exception e)
          {
            _logger.ErrorFormat("Error loading image [{0}] from URI{1}:{2}{3}", imageName, imageUri, Environment.NewLine, e);
            return null;
          }
        }
        return _imageDict[imageKey];
      }
    }
    
    /// <summary>
    /// Returns an icon. This implementation makes no guarantee about the size multiple,
    /// but all icons returned are one size multiple. Make sure the icon is stored in the 
    /// configured icon directory. See FC/config.xml. 
    /// All icons are loaded with the bitfield set to 0 meaning that no icon transformation is 
    /// applied to this icon.
    /// </summary>
    /// <param name="iconName">Name of icon.</param>
    /// <returns>BitmapFrame object.</returns>
    public BitmapFrame GetIcon(string iconName)
    {
      // returns this assembly
      var iconSourceAssembly = Assembly.GetExecutingAssembly();
      var iconSourcePrefix = iconSourceAssembly.GetName().Name;
      return GetIcon(iconSourceAssembly, iconSourcePrefix, iconName);
    }

    /// <summary>
    /// Returns an icon in the calling assembly. This implementation makes no guarantee about the size multiple,
    /// but all icons returned are one size multiple. Make sure the icon is stored in an embedded resource.
    /// </summary>
    /// <param name="iconSourcePrefix">Prefix for embedded icon if different from assembly name of caller.</param>
    /// <param name="iconName">Name of icon.</param>
    /// <returns>BitmapFrame object.</returns>
    public BitmapFrame GetIconFromCallingAssembly(string iconSourcePrefix, string iconName)
    {
      var iconSourceAssembly = Assembly.GetCallingAssembly();// returns the executing assembly of the caller
      return GetIcon(iconSourceAssembly, iconSourcePrefix, iconName);
    }

    /// <summary>
    /// Returns an icon. This implementation makes no guarantee about the size multiple,
    /// but all icons returned are one size multiple. Make sure the icon is stored in the 
    /// configured icon directory. See FC/config.xml. 
    /// All icons are loaded with the bitfield set to 0 meaning that no icon transformation is 
    /// applied to this icon.
    /// </summary>
    /// <param name="iconSourceAssembly">Assembly containing icons.</param>
    /// <param name="iconSourcePrefix">Prefix for embedded icon if different from assembly name of caller.</param>
    /// <param name="iconName">Name of icon.</param>
    /// <returns>BitmapFrame object.</returns>
    private BitmapFrame GetIcon(Assembly iconSourceAssembly, string iconSourcePrefix, string iconName)
    {
      return _dispatcherWrapper.SafeDispatch(() => GetIconOnMainThread(iconSourceAssembly, iconSourcePrefix, iconName));
    }

    private BitmapFrame GetIconOnMainThread(Assembly iconSourceAssembly, string iconSourcePrefix, string iconName)
    {
      // The embedded resource name is built as prefix.UI.Resources.Images.name, so icons must live
      // in that folder of the source assembly.
      var iconPath = string.Format("{0}.UI.Resources.Images.{1}", iconSourcePrefix, iconName);
      lock(_lockObject)
      { 
        // As with images, the key combines the assembly with the prefixed resource name.
        var iconKey = string.Format("{0}/{1}", iconSourceAssembly.FullName, iconPath);
        if (!_iconDict.ContainsKey(iconKey))
        {
          using (var stream = iconSourceAssembly.GetManifestResourceStream(iconPath))
          {
            // this can avoid the UI thread errors if something like Visual Studio Win8 project was
            // running in the background. Not pretty, but it works
            BitmapFrame frame = null;
            // The frame is created from within the using block, so the stream is still open when
            // BitmapFrame.Create reads it.
            _dispatcherWrapper.SafeDispatch(
              () => frame = BitmapFrame.Create(stream));
            // The frame is cached whatever it holds, so a failed load is not retried.
            _iconDict.Add(iconKey, frame);
          }     
        }
        return _iconDict[iconKey];
      }
    }
  }
}
