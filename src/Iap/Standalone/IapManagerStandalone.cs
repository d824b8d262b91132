/*
 * Connects the app to a purchase store on standalone builds, where most store steps either report
 * success at once or do nothing. Product data comes from FetchProducts, which hands a fetch task
 * to the shared network manager. On success the response replaces Products and is announced
 * through OnFetchProductsSucceeded, and on error the message goes to OnFetchProductsFailed.
 * RequestProducts then reports whatever list that fetch last stored.
 */
using System;
using System.Collections.Generic;

namespace Minerel.Iap.Standalone {
	public class IapManagerStandalone : IStoreConnector {
		public event Action InitStoreSucceededEvent;
		public event Action<string> InitStoreFailedEvent;
		public event Action ProductListRequestStartedEvent;
		public event Action<List<IapProduct>> ProductListRequestSucceededEvent;
		public event Action<string> ProductListRequestFailedEvent;
		public event Action PurchaseProductStartedEvent;
		public event Action<IapTransactionBase> PurchaseProductSucceededEvent;
		public event Action<string> PurchaseProductFailedEvent;
		public event Action<string> PurchaseProductCancelledEvent;

		public event Action FetchProductsStartedEvent;
		public event Action<List<IapProduct>> FetchProductsSucceededEvent;
		public event Action<string> FetchProductsFailedEvent;

		public List<IapProduct> Products { get; set; }

		public IapManagerStandalone () {
			// Starts empty, so RequestProducts reports an empty list until a fetch succeeds.
			Products = new List<IapProduct> ();
		}

		public void OnEnable () {
		}

		public void OnDisable () {

		}

		public void InitStore (string publicKey) {
			// The public key is not used; success is reported at once without contacting any
			// store.
			InitStoreSucceededEvent ();
		}

		public void FetchProducts () {
			var fetchTask = new Network.FetchAndroidProductsTask ();
			var taskInfo = new Manager.NetworkManager.TaskListInfo (fetchTask);
			taskInfo.EnableLoadingScreen = false;
			taskInfo.OnSuccess += () => {
				// Replaces the whole cached list with the response's shopStarProducts, and
				// subscribers receive that same list.
				Products = fetchTask.GetDeserialized<IapProductList> ().shopStarProducts;
				OnFetchProductsSucceeded (Products);
			};
			// Only the error's message text reaches the fetch-failure subscribers.
			taskInfo.OnError += (error) => { OnFetchProductsFailed (error.errorMessage); };
			// Products keeps its old contents until the network manager calls the success
			// callback.
			PersistentSingleton<Manager.NetworkManager>.I.Connect (taskInfo);
		}

		public void RequestProducts (List<string> productIds) {
			// The requested ids are ignored; callers get the list stored by the last successful
			// FetchProducts.
			ProductListRequestSucceededEvent (Products);
		}

		public void PurchaseProduct (string productId) {

		}

		public void VerifyReceipt (IapTransactionBase transaction) {

		}

		public Dictionary<string, object> GetPayload (IapTransactionBase transaction) {
			return null;
		}

		public void ConsumeProduct (IapTransactionBase transaction) {
			// Consuming does no store work here and only hands the transaction to
			// OnPurchaseProductSucceeded.
			OnPurchaseProductSucceeded (transaction);
		}

		public bool HasUnConsumedTransactions () {
			return false;
		}

		public void RestoreUnConsumedTransactions () {
		}

		public void OnInitStoreSucceeded () {

		}

		public void OnInitStoreFailed (string error) {

		}

		public void OnProductListRequestStarted () {

		}

		public void OnProductListRequestFailed (string error) {

		}

		public void OnFetchProductsStarted () {
			UnityEngine.Debug.Log ("OnFetchProductsStarted");
			// With no subscribers, starting a fetch only writes the log line.
			if (FetchProductsStartedEvent != null)
				FetchProductsStartedEvent ();
		}

		public void OnFetchProductsSucceeded (List<IapProduct> products) {
			UnityEngine.Debug.Log ("OnFetchProductsSucceeded");
			if (FetchProductsSucceededEvent != null)
				FetchProductsSucceededEvent (products);
		}

		public void OnFetchProductsFailed (string error) {
			UnityEngine.Debug.Log ("OnFetchProductsFailed: " + error);
			if (FetchProductsFailedEvent != null)
				FetchProductsFailedEvent (error);
		}

		public void OnPurchaseProductStarted () {

		}

		public void OnPurchaseProductSucceeded (IapTransactionBase transaction) {

		}

		public void OnPurchaseProductFailed (string error) {

		}

		public void OnPurchaseProductCancelled (string error) {

		}

	}
}
