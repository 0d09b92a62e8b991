// Phone stand-in: this console has no gallery or camera, and MAUI's FileResult cannot be read outside
// a device build, so every pick says the feature is not supported (the app shows its own alert).
namespace PhoneHost;

sealed class NoMediaPicker : IMediaPicker
{
    static Exception None => new FeatureNotSupportedException("the phone stand-in has no gallery or camera");

    public bool IsCaptureSupported => false;
    public Task<FileResult?> PickPhotoAsync(MediaPickerOptions? options = null) => Task.FromException<FileResult?>(None);
    public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions? options = null) => Task.FromException<List<FileResult>>(None);
    public Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null) => Task.FromException<FileResult?>(None);
    public Task<FileResult?> PickVideoAsync(MediaPickerOptions? options = null) => Task.FromException<FileResult?>(None);
    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions? options = null) => Task.FromException<List<FileResult>>(None);
    public Task<FileResult?> CaptureVideoAsync(MediaPickerOptions? options = null) => Task.FromException<FileResult?>(None);
}
