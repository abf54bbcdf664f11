// Stand-in for the app store's billing service (not available here); not the vendor's code.
// It answers every purchase request unpaid unless a test has set answersPaid.
using System;

namespace AppStore
{
	public static class Billing
	{
		/// <summary>
		/// Only a test sets this.
		/// </summary>
		public static bool answersPaid;

		public static void Purchase(string productId, Action<bool> onAnswer)
		{
			UnityEngine.Debug.Log("App store: purchase of " + productId + (answersPaid ? " paid" : " unpaid"));
			onAnswer(answersPaid);
		}
	}
}
