/*
 * Satisfies IUserDialogs with empty loading-mask members and throwing bodies elsewhere. None of
 * the members is async, so the Task-returning ones throw synchronously when invoked instead of
 * returning a faulted task. The exception therefore appears at the call expression itself, before
 * any await takes place. Each overload behaves the same whatever arguments it gets, including null
 * configs and cancellation tokens.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace BelriNex.Services.Dialogs
{
    /// <summary>
    /// Every member but the loading mask throws NotImplementedException, so code paths that show
    /// any other dialog fail when this type is used.
    /// </summary>
    public class MockUserDialogs : IUserDialogs
    {
        /// <summary>
        /// Alert overloads throw before any IDisposable handle is created, so a caller never
        /// receives one.
        /// </summary>
        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            throw new NotImplementedException();
        }

        public IDisposable Alert(AlertConfig config)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws synchronously, so no Task exists for a caller to observe or cancel.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Action sheets throw for any config, in both the callback form and the async form.
        /// </summary>
        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            throw new NotImplementedException();
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Every Confirm form throws, so no boolean answer ever reaches the caller.
        /// </summary>
        public IDisposable Confirm(ConfirmConfig config)
        {
            throw new NotImplementedException();
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Date prompts throw for any config or preset selectedDate, including null.
        /// </summary>
        public IDisposable DatePrompt(DatePromptConfig config)
        {
            throw new NotImplementedException();
        }

        public Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        public Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Time prompts likewise throw whatever selectedTime is passed.
        /// </summary>
        public IDisposable TimePrompt(TimePromptConfig config)
        {
            throw new NotImplementedException();
        }

        public Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        public Task<TimePromptResult> TimePromptAsync(string title = null, TimeSpan? selectedTime = null, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Text prompts throw for every inputType, placeholder and config.
        /// </summary>
        public IDisposable Prompt(PromptConfig config)
        {
            throw new NotImplementedException();
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Login dialogs throw in all three forms, before any credentials are asked for.
        /// </summary>
        public IDisposable Login(LoginConfig config)
        {
            throw new NotImplementedException();
        }

        public Task<LoginResult> LoginAsync(string title = null, string message = null, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        public Task<LoginResult> LoginAsync(LoginConfig config, CancellationToken? cancelToken = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Progress dialogs throw too; the loading mask shows nothing, so the work it surrounds runs.
        /// </summary>
        public IProgressDialog Progress(ProgressDialogConfig config)
        {
            // Throws before any dialog object exists, so there is nothing to dispose.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike ShowLoading, this throws even when show is false.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The parameterized Progress overload throws just like the config-based one.
        /// </summary>
        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Accepts any title and maskType, including null, and does nothing.
        /// </summary>
        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
        }

        /// <summary>
        /// Does nothing either, so calling it without a prior ShowLoading, or twice, has no effect.
        /// </summary>
        public void HideLoading()
        {
        }

        /// <summary>
        /// Toasts throw for any message or dismissTimer, so even brief notices fail here.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The config-based toast throws as well.
        /// </summary>
        public IDisposable Toast(ToastConfig cfg)
        {
            throw new NotImplementedException();
        }
    }
}
