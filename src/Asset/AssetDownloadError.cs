using System;
using Minerel.Dialog;
using Minerel.GUI;

namespace Minerel.Asset
{
    /// <summary>
    /// How a failed asset download is handled: a failure of the transfer may be retried, with a
    /// dialog that asks; one of the manifest or of the storage may not.
    /// </summary>
    public static class AssetDownloadError
    {
        public class Result
        {
            public bool isRetryable;
            public OkCancelDialog.Argument dialogArgument;
        }

        public static Result GetResult(Exception ex)
        {
            var result = new Result();
            result.isRetryable = ex is AssetDownloadException || ex is HashNotMatchException;
            if (result.isRetryable)
            {
                result.dialogArgument = new OkCancelDialog.Argument
                {
                    title = Localize.I.Get("Error"),
                    description = Localize.I.Get("ErrorNetworkErrorMessageWithRetry"),
                };
                result.dialogArgument.okButton.text = Localize.I.Get("Retry");
            }
            return result;
        }
    }
}
