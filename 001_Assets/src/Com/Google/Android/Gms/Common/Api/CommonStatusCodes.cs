using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace Com.Google.Android.Gms.Common.Api
{
		public interface Result
		{
		Status getStatus();
		}

		/// <summary>
		/// A result from an async method.
		///
		/// R: Result.
		/// </summary>
		public interface ResultCallback<R> where R : Result
		{

				/// <summary>
				/// R is bound to Result, so getStatus can always be called on the delivered value.
				/// </summary>
				void onResult(R arg_Result_1);

		}

}
