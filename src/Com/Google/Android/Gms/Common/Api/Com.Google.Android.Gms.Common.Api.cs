/*
 * Declares the result contract: a Result exposes getStatus, and a ResultCallback<R> accepts only
 * Result types in onResult.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    #region Result
    public interface Result
    {
        global::Com.Google.Android.Gms.Common.Api.Status getStatus();
    }
    #endregion
}
namespace Com.Google.Android.Gms.Common.Api
{
    #region ResultCallback
    public interface ResultCallback<R> where R : global::Com.Google.Android.Gms.Common.Api.Result
    {
        void onResult(R arg_Result_1);
    }

    #endregion
}
