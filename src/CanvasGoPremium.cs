/*
 * Runs the premium purchase. BuyPremium checks connectivity, shows a progress dialog and, at end
 * of frame, hands the purchase to the IAP singleton with OnPurchaseComplete as its callback. A
 * static flag blocks new attempts until that callback fires. On success, premium is saved, and
 * after the user confirms, the challenge continues or the last screen returns.
 */
using Melderel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class CanvasGoPremium : MonoBehaviour {
	protected static bool paymentInProgress = false;

	public void BuyPremium() {
		if(paymentInProgress)
			return;

		if(Application.internetReachability == NetworkReachability.NotReachable) {
			CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.OK, ScriptLocalization.POPUP.NO_INTERNET_CONNECTION, null, null);
			return;
		}

		CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.PROGRESS, ScriptLocalization.POPUP.IAP_STORE_CONNECTING, null, null);

		paymentInProgress = true;
		Coroutiner.Add(StartPurchaseDelayed(this.gameObject));
	}

	private static IEnumerator StartPurchaseDelayed(GameObject go) {
		yield return new WaitForEndOfFrame();

		IAP iap = IAP.Instance;
		// The callback is set before buying because BuyNonConsumable can report synchronously, for
		// example when the store is not initialized or the product is already owned.
		iap.onPurchaseComplete = OnPurchaseComplete;
		iap.BuyNonConsumable();
	}

	private static void OnPurchaseComplete(bool status) {
		paymentInProgress = false;

		if(status) {
			SaveManager.globalSettings.premium = true;
			SaveManager.Save();

			CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.OK, ScriptLocalization.POPUP.IAP_STORE_SUCCESS, delegate(DialogControl dialog) {
				Coroutiner.Add(OnPurchaseCompleteDelayed());
			}, null);
		} else {
			CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.OK, ScriptLocalization.POPUP.IAP_STORE_FAILED, null, null);
		}

		// Detaching the callback stops later store events from running this handler again.
		IAP iap = IAP.Instance;
		iap.onPurchaseComplete = null;
	}

	private static IEnumerator OnPurchaseCompleteDelayed() {
		yield return new WaitForEndOfFrame();

		// continue challenge if possible
		if(Melderel.SceneManager.loadedScene != null) {
			Melderel.SceneManager.ContinueAsPremium();
		} else {
			CanvasSwitcher.instance.showLastScreen(true);
		}
	}
}
