/*
 * Drives a page that creates or edits an analysis made of one image and a description, and sends
 * it to the API with a bearer token read from secure storage. Picking a photo copies it into the
 * app cache and sets LocalImagePath. On submit, ValidateAsync requires an image, and
 * UploadImageIfNeededAsync either uploads the local file or falls back to ExistingImageUrl. The
 * resulting URL goes into a JSON body that is POSTed for a new analysis or PUT to the id stored by
 * InitForEdit. StatusCheck turns each HTTP response into a bool, showing an alert or sending the
 * user to login when it fails.
 */
using System.ComponentModel;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Input;
using PropertyChanged;
using RALMEBEX.App.MVVM.Models;
using ApiError = RALMEBEX.App.MVVM.Models.ApiError;

namespace RALMEBEX.App.MVVM.ViewModels
{
    public class AddAnalysisViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// One client per view model instance, shared by the image upload and the create and edit
        /// requests.
        /// </summary>
        private HttpClient client = new HttpClient();
        /// <summary>
        /// Root of every address built here, for example baseUrl + "/analyses/upload-image" for the
        /// upload.
        /// </summary>
        string baseUrl = RALMEBEX.App.Resources.Config.ApiConfig.BaseUrl;
        
        private bool _isEditMode;
        /// <summary>
        /// Stays null until InitForEdit copies the item's id; only the edit path reads it, to build
        /// the PUT address.
        /// </summary>
        private int? _editingAnalysisId;

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The setter also raises PageTitle and ButtonText because both are computed from this flag
        /// and have no setters of their own to notify the view.
        /// </summary>
        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                if (_isEditMode != value)
                {
                    _isEditMode = value;
                    OnPropertyChanged(nameof(PageTitle));
                    OnPropertyChanged(nameof(ButtonText));
                    OnPropertyChanged(nameof(IsEditMode));
                }
            }
        }


        public string PageTitle => IsEditMode ? "ویرایش تحلیل" : "ایجاد تحلیل جدید";
        public string ButtonText => IsEditMode ? "ذخیره تغییرات" : "ایجاد تحلیل";

        /// <summary>
        /// Two possible image sources: a freshly picked file copied into the cache, or the server
        /// URL of the image the analysis already has when editing.
        /// </summary>
        private string? _localImagePath;
        private string? _existingImageUrl;

        /// <summary>
        /// Raises HasImage as well, since that property is derived from this one and would
        /// otherwise show a stale value.
        /// </summary>
        public string? LocalImagePath
        {
            get => _localImagePath;
            set
            {
                if (_localImagePath != value)
                {
                    _localImagePath = value;
                    OnPropertyChanged(nameof(LocalImagePath));
                    OnPropertyChanged(nameof(HasImage));
                }
            }
        }

        public string? ExistingImageUrl
        {
            get => _existingImageUrl;
            set
            {
                if (_existingImageUrl != value)
                {
                    _existingImageUrl = value;
                    OnPropertyChanged(nameof(ExistingImageUrl));
                    OnPropertyChanged(nameof(HasImage));
                }
            }
        }

        /// <summary>
        /// True when either source is non-empty. For example, in edit mode with an existing URL and
        /// no new pick, validation passes and the old URL is sent back unchanged.
        /// </summary>
        public bool HasImage => !string.IsNullOrEmpty(LocalImagePath) || !string.IsNullOrEmpty(ExistingImageUrl);

        private string? _description;
        public string? Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged(nameof(Description));
                }
            }
        }

        private bool _isBusy;
        /// <summary>
        /// Set to true only after validation succeeds in AddAnalysis and EditAnalysis, and cleared
        /// in their finally blocks.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnPropertyChanged(nameof(IsBusy));
                }
            }
        }

        public ICommand PickImageCommand { get; }
        public ICommand BackCommand { get; }
        public ICommand SubmitAnalysisCommand { get; }

        public AddAnalysisViewModel()
        {
            PickImageCommand = new Command(async () => await PickImage());
            BackCommand = new Command(async () => await Shell.Current.Navigation.PopAsync());
            SubmitAnalysisCommand = new Command(async () =>
            {

                // The mode is read when the button is pressed, so InitForEdit must run before
                // submit for the PUT path to be taken. A false result means the failing step has
                // already shown its own alert or navigated to login.
                bool success = IsEditMode ? await EditAnalysis() : await AddAnalysis();

                if (success)
                {
                    string message = IsEditMode ? "تحلیل با موفقیت ویرایش شد" : "تحلیل با موفقیت ثبت شد";
                    await Shell.Current.DisplayAlert("موفق", message, "باشه");
                    // The page is popped only on success, so after a failure the user keeps their
                    // inputs and can retry.
                    await Shell.Current.Navigation.PopAsync();
                }
            });
        }

        /// <summary>
        /// LocalImagePath is left untouched, so a photo picked after this call replaces the
        /// existing image at upload time, while ExistingImageUrl stays as the fallback.
        /// </summary>
        public void InitForEdit(AnalysisItemViewModel analysis)
        {
            IsEditMode = true;
            _editingAnalysisId = analysis.Id;
            Description = analysis.Description;
            ExistingImageUrl = analysis.Analysis.ImageUrl;
        }
        /// <summary>
        /// A cancelled pick returns null and changes nothing. Otherwise the photo is copied into
        /// the cache directory under its own file name, and LocalImagePath is set only after the
        /// copy completes.
        /// </summary>
        async Task PickImage()
        {
            try
            {
                var photo = await MediaPicker.Default.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "انتخاب تصویر تحلیل"
                });

                if (photo != null)
                {
                    // File.Create overwrites any cached file with the same name. If two different
                    // photos are both named IMG_1.jpg, only the bytes of the later pick remain.
                    var localPath = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
                    using (var sourceStream = await photo.OpenReadAsync())
                    using (var localStream = File.Create(localPath))
                    {
                        await sourceStream.CopyToAsync(localStream);
                    }

                    LocalImagePath = localPath;
                }
            }
            catch (FeatureNotSupportedException)
            {
                await Shell.Current.DisplayAlert("خطا", "دستگاه شما از انتخاب تصویر پشتیبانی نمی‌کند", "باشه");
            }
            catch (PermissionException)
            {
                await Shell.Current.DisplayAlert("خطا", "دسترسی به گالری داده نشده است", "باشه");
            }
            catch (Exception ex)
            {
                // Any other failure is only written to the console. No alert is shown, and
                // LocalImagePath keeps its previous value.
                Console.WriteLine($"Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the URL the analysis should point at. That is the existing URL unchanged when
        /// nothing new was picked, the server's image_url after a successful multipart upload, or
        /// null when StatusCheck rejects the response. Callers treat null as a stop and return
        /// false without sending the analysis.
        /// </summary>
        private async Task<string?> UploadImageIfNeededAsync()
        {
            if (string.IsNullOrEmpty(LocalImagePath))
                return ExistingImageUrl;

            var uploadUrl = baseUrl + "/analyses/upload-image";
            var token = await SecureStorage.Default.GetAsync("access_token");

            // The form content and the file stream are disposed when the method returns, after the
            // response body has been read.
            using var content = new MultipartFormDataContent();
            using var fileStream = File.OpenRead(LocalImagePath);
            var fileContent = new StreamContent(fileStream);
            fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(GetMimeType(LocalImagePath));
            // The part is named "file" and carries the local file name, with its content type
            // taken from the file extension.
            content.Add(fileContent, "file", Path.GetFileName(LocalImagePath));

            var request = new HttpRequestMessage(HttpMethod.Post, uploadUrl);
            request.Content = content;
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            using var response = await client.SendAsync(request);
            if (!await StatusCheck(response)) return null;

            var result = await response.Content.ReadFromJsonAsync<ImageUploadResponse>();
            // A success body that lacks image_url yields null here, which the callers handle the
            // same way as a failed upload.
            return result?.ImageUrl;
        }

        /// <summary>
        /// Compares the extension in lowercase, so "PHOTO.PNG" maps to image/png. Any extension
        /// other than .png or .webp, including .jpg, .jpeg or none at all, maps to image/jpeg.
        /// </summary>
        private static string GetMimeType(string path)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            return extension switch
            {
                ".png" => "image/png",
                ".webp" => "image/webp",
                _ => "image/jpeg" // jpg, jpeg, and default
            };
        }

        // متد برای ثبت تحلیل جدید
        public async Task<bool> AddAnalysis()
        {
            // Validation runs before IsBusy is set, and the upload runs before the POST so the
            // body carries the final image URL. Every exit, including the early returns, passes
            // through finally, which clears IsBusy.
            try
            {
                if (!await ValidateAsync()) return false;

                IsBusy = true;

                string? imageUrl = await UploadImageIfNeededAsync();
                // No extra alert is needed here, because StatusCheck has already reported why the
                // upload failed.
                if (imageUrl == null) return false;

                string Url = baseUrl + "/analyses/";
                var token = await SecureStorage.Default.GetAsync("access_token");

                // The anonymous property names become the JSON keys, so the body reads
                // {"image_url": ..., "description": ...}.
                var requestBody = new { image_url = imageUrl, description = Description };

                var request = new HttpRequestMessage(HttpMethod.Post, Url);
                request.Content = JsonContent.Create(requestBody);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

                using var response = await client.SendAsync(request);
                return await StatusCheck(response);
            }
            catch (HttpRequestException)
            {
                // Catches transport failures from either the upload or the create request, since
                // both run inside this try.
                await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
                await Shell.Current.DisplayAlert("خطا", "خطای نامشخص", "باشه");
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        // متد برای ویرایش تحلیل
        private async Task<bool> EditAnalysis()
        {
            // Follows the same steps as AddAnalysis but sends a PUT. When no new image was picked,
            // the upload step simply returns the existing URL.
            try
            {
                if (!await ValidateAsync()) return false;

                IsBusy = true;

                // حالا اگه تصویر جدید انتخاب شده آپلود میشه
                // اگه تغییر نکرده همون آدرس قبلی برمیگرده
                string? imageUrl = await UploadImageIfNeededAsync();
                if (imageUrl == null) return false;

                // For example, an editing id of 42 gives baseUrl + "/analyses/42".
                var Url = $"{baseUrl}/analyses/{_editingAnalysisId}";
                var token = await SecureStorage.Default.GetAsync("access_token");
                var requestBody = new { image_url = imageUrl, description = Description };

                var request = new HttpRequestMessage(HttpMethod.Put, Url);
                request.Content = JsonContent.Create(requestBody);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

                using var response = await client.SendAsync(request);
                return await StatusCheck(response);
            }
            catch (HttpRequestException)
            {
                await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
                await Shell.Current.DisplayAlert("خطا", "خطای نامشخص", "باشه");
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only the presence of an image is checked; the description may be empty or null.
        /// </summary>
        private async Task<bool> ValidateAsync()
        {

            // اگه تصویر جدید انتخاب نشده و تصویر قبلی هم وجود نداره
            if (!HasImage)
            {
                await Shell.Current.DisplayAlert("خطا", "لطفاً یک تصویر انتخاب کنید", "باشه");
                return false;
            }

            return true;
        }

        /// <summary>
        /// A 401 removes the stored token and goes to login, while 403 and 400 show alerts; a 400
        /// shows the API's Detail text when the body parses. Any other non-2xx code gets a generic
        /// alert, and only a 2xx code returns true. The switch runs first, so those three codes
        /// never reach the generic branch.
        /// </summary>
        private async Task<bool> StatusCheck(HttpResponseMessage response)
        {
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.Unauthorized:
                    SecureStorage.Default.Remove("access_token");
                    await App.GoToLogin();
                    return false;
                case System.Net.HttpStatusCode.Forbidden:
                    await Shell.Current.DisplayAlert("محدودیت دسترسی", "دسترسی شما به امکانات برنامه محدود شده", "باشه");
                    return false;
                case System.Net.HttpStatusCode.BadRequest:
                    var error = await response.Content.ReadFromJsonAsync<ApiError>();
                    await Shell.Current.DisplayAlert("خطا", error?.Detail ?? "خطای نامشخص", "باشه");
                    return false;
            }
            if (!response.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("خطا", "خطای نامشخص", "باشه");
                return false;
            }
            return true;
        }
    }

    public class ImageUploadResponse
    {
        /// <summary>
        /// Maps the image_url field of the upload response body.
        /// </summary>
        [JsonPropertyName("image_url")]
        public string ImageUrl { get; set; }
    }
}
