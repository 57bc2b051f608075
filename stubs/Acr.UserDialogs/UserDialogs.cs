// Stands in for Acr.UserDialogs (the phone's dialogs): prints what would be shown and keeps it for a run or test to read.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear }

    public enum InputType { Default }

    public class AlertConfig { }
    public class ActionSheetConfig { }
    public class ConfirmConfig { }
    public class DatePromptConfig { }
    public class DatePromptResult { }
    public class TimePromptConfig { }
    public class TimePromptResult { }
    public class PromptConfig { }
    public class PromptResult { }
    public class LoginConfig { }
    public class LoginResult { }
    public class ProgressDialogConfig { }
    public class ToastConfig { }
    public interface IProgressDialog : IDisposable { }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        IDisposable Alert(AlertConfig config);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null);
        IDisposable ActionSheet(ActionSheetConfig config);
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
        IDisposable Confirm(ConfirmConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
        IDisposable DatePrompt(DatePromptConfig config);
        Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null);
        Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null, CancellationToken? cancelToken = null);
        IDisposable TimePrompt(TimePromptConfig config);
        Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null);
        Task<TimePromptResult> TimePromptAsync(string title = null, TimeSpan? selectedTime = null, CancellationToken? cancelToken = null);
        IDisposable Prompt(PromptConfig config);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
        IDisposable Login(LoginConfig config);
        Task<LoginResult> LoginAsync(string title = null, string message = null, CancellationToken? cancelToken = null);
        Task<LoginResult> LoginAsync(LoginConfig config, CancellationToken? cancelToken = null);
        IProgressDialog Progress(ProgressDialogConfig config);
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
        IDisposable Toast(ToastConfig cfg);
    }

    public static class UserDialogs
    {
        /// <summary>
        /// Here Instance is already a ConsoleUserDialogs, so it works without the platform Init
        /// call the library requires before first use.
        /// </summary>
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();
    }

    /// <summary>
    /// Prints each dialog as one line to standard output and keeps the lines in <see cref="Shown"/>.
    /// </summary>
    public class ConsoleUserDialogs : IUserDialogs
    {
        private readonly List<string> _shown = new List<string>();

        /// <summary>The answer every confirm gets (OK unless set otherwise).</summary>
        public bool ConfirmAnswer { get; set; } = true;

        public bool IsLoading { get; private set; }

        /// <summary>A copy of the lines shown so far, oldest first.</summary>
        public List<string> Shown { get { lock (_shown) return new List<string>(_shown); } }

        private void Show(string line)
        {
            lock (_shown) _shown.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>
        /// This returns at once and never prints okText, while the library shows a dialog that the
        /// user must dismiss.
        /// </summary>
        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            Show($"[Alert] {title}: {message}");
            return new Closer();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            // The task completes at once, whereas the library's task completes only when the user
            // dismisses the alert.
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            // No one is asked: the task completes at once with ConfirmAnswer, whereas the library
            // waits for the user to tap a button.
            Show($"[Confirm] {title}: {message} [{okText}|{cancelText}] -> {(ConfirmAnswer ? okText : cancelText)}");
            return Task.FromResult(ConfirmAnswer);
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            IsLoading = true;
            Show($"[Loading] {title} ({maskType})");
        }

        public void HideLoading()
        {
            IsLoading = false;
            Show("[Loading] hidden");
        }

        /// <summary>
        /// dismissTimer is ignored here, whereas the library hides the toast once that time has
        /// passed.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            Show($"[Toast] {title}");
            return new Closer();
        }

        /// <summary>
        /// These overloads throw NotSupportedException, whereas the library shows the configured
        /// dialog.
        /// </summary>
        public IDisposable Alert(AlertConfig config) => throw new NotSupportedException();
        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public IDisposable ActionSheet(ActionSheetConfig config) => throw new NotSupportedException();
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons) => throw new NotSupportedException();
        public IDisposable Confirm(ConfirmConfig config) => throw new NotSupportedException();
        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public IDisposable DatePrompt(DatePromptConfig config) => throw new NotSupportedException();
        public Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public IDisposable TimePrompt(TimePromptConfig config) => throw new NotSupportedException();
        public Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public Task<TimePromptResult> TimePromptAsync(string title = null, TimeSpan? selectedTime = null, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public IDisposable Prompt(PromptConfig config) => throw new NotSupportedException();
        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public IDisposable Login(LoginConfig config) => throw new NotSupportedException();
        public Task<LoginResult> LoginAsync(string title = null, string message = null, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public Task<LoginResult> LoginAsync(LoginConfig config, CancellationToken? cancelToken = null) => throw new NotSupportedException();
        public IProgressDialog Progress(ProgressDialogConfig config) => throw new NotSupportedException();
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null) => throw new NotSupportedException();
        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null) => throw new NotSupportedException();
        public IDisposable Toast(ToastConfig cfg) => throw new NotSupportedException();

        private class Closer : IDisposable
        {
            /// <summary>
            /// Disposing does nothing in this stub, whereas the library's returned object dismisses
            /// its dialog.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
