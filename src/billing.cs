/*
 * Handles purchases and rewarded video for the whole game and persists across scenes. On start it
 * connects billing, then fetches product details and copies the localized prices for SKUs 1, 2, 4
 * and 8 into costs. Those prices are written to the shop labels when scene 1 loads or when prices
 * arrive. Other objects reach it through SendMessage, and it reports analytics to the object
 * tagged analit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class billing : MonoBehaviour
{
	GameObject main_gui;
	GameObject cam;
	GameObject free_money_button;
	GameObject analit;
	string offer_cost;
	
	/// <summary>
	/// Slot i-1 holds the price for shop entry i: SKU 1 goes to slot 0, 2 to 1, 4 to 2 and 8 to 3;
	/// each slot stays null until product details arrive.
	/// </summary>
	string[] costs = new string[4];

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		SceneManager.sceneLoaded += LoadLevel;

		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		AndroidInAppPurchaseManager.Client.Connect();
		Advertisement.Initialize ("0000000");

	}

	void LoadLevel(Scene l, LoadSceneMode mode)
	{
		if (l.buildIndex == 1) {
			
			analit = GameObject.FindGameObjectWithTag ("analit");
			cam = GameObject.FindGameObjectWithTag ("MainCamera");
			main_gui = GameObject.FindGameObjectWithTag ("GUI");

			if (main_gui != null) {
				// i runs from 1 to 4, matching the child names "1" to "4" under the shop path.
				for (int i = 1; i < costs.Length+1; i++) {
					main_gui.transform.Find ("constructor/shop/s/"+i).Find ("Button/cost").GetComponent<Text> ().text = costs [i - 1];
				}
			}

			free_money_button = main_gui.transform.Find ("constructor/shop/s/free").gameObject;
		}
    }

	void GetFreeMoney()
	{
		print ("free get");
		if (analit != null) {
			analit.SendMessage ("SetCat", "moneyFree", SendMessageOptions.DontRequireReceiver);
			analit.SendMessage ("SendEvent", "GetFree", SendMessageOptions.DontRequireReceiver);
		}

		// If no video is ready, only the analytics event is sent; Update already hides the button
		// in that state.
		if (Advertisement.IsReady ()) {

			print ("is ready");
			ShowOptions showOptions = new ShowOptions ();
			showOptions.resultCallback = HandleShowResultt; 
			Advertisement.Show("rewardedVideo", showOptions);

		}

    }

	void HandleShowResultt(ShowResult result)
	{
			

		if (analit != null) {
			analit.SendMessage ("SetCat", "moneyFree", SendMessageOptions.DontRequireReceiver);
			analit.SendMessage ("SendEvent", "GetItForFree", SendMessageOptions.DontRequireReceiver);
		}
		// Only a fully watched video pays out 20; skipped or failed results just log the analytics
		// event.
		if (result == ShowResult.Finished) {
			cam.SendMessage ("TakeMoney", 20, SendMessageOptions.DontRequireReceiver);
		}
    }

	/// <summary>
	/// Starts a store purchase; the outcome arrives later in OnProductPurchased.
	/// </summary>
	void TrueBay(string sku)
	{
		print ("true bay");
		if (analit != null) {
			analit.SendMessage ("SetCat", "money", SendMessageOptions.DontRequireReceiver);
			analit.SendMessage ("SendEvent", "TryBay:" + sku, SendMessageOptions.DontRequireReceiver);
		}
		AndroidInAppPurchaseManager.Client.Purchase(sku);
    }

	void consume(string sku)
	{
		AndroidInAppPurchaseManager.Client.Consume(sku);
    }

	void OnProductPurchased(BillingResult result)
	{
		if(result.IsSuccess) {
			if (analit != null) {
				analit.SendMessage ("SetCat", "money", SendMessageOptions.DontRequireReceiver);
				analit.SendMessage ("SendEvent", "BaySaccess:"+result.Purchase.SKU, SendMessageOptions.DontRequireReceiver);
			}
			// Each of the four known SKUs sends TakeMoney with 0 and sets the ads key, so buying
			// any of them turns off interstitials in ads_manager from then on.
			if (result.Purchase.SKU == "1") {
				cam.SendMessage ("TakeMoney", 0, SendMessageOptions.DontRequireReceiver);
				PlayerPrefs.SetInt ("ads", 56879);
			}

			if (result.Purchase.SKU == "2") {
				cam.SendMessage ("TakeMoney", 0, SendMessageOptions.DontRequireReceiver);
				PlayerPrefs.SetInt ("ads", 56879);
			}
			if (result.Purchase.SKU == "4") {
				cam.SendMessage ("TakeMoney", 0, SendMessageOptions.DontRequireReceiver);
				PlayerPrefs.SetInt ("ads", 56879);
			}

			if (result.Purchase.SKU == "8") {
				cam.SendMessage ("TakeMoney", 0, SendMessageOptions.DontRequireReceiver);
				PlayerPrefs.SetInt ("ads", 56879);
			}
			// PurchaseComplete goes to the GUI for every successful purchase, including SKUs not
			// matched above.
			main_gui.SendMessage ("PurchaseComplete", result.Purchase.SKU, SendMessageOptions.DontRequireReceiver);

		}
		if(result.IsFailure) {
			
			if (analit != null) {
				analit.SendMessage ("SetCat", "money", SendMessageOptions.DontRequireReceiver);
				analit.SendMessage ("SendEvent", "BayFailure:"+result.Message, SendMessageOptions.DontRequireReceiver);
			}
			main_gui.SendMessage ("PurchaseError", result.Purchase.SKU, SendMessageOptions.DontRequireReceiver);
		}
    }

	void  OnProductConsumed(BillingResult result)
	{
	}

	void OnBillingConnected(BillingResult result)
	{
		// Subscribing here means product details are requested only after billing setup reports
		// back.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
    }

	void OnRetrieveProductsFinised(BillingResult result)
	{
		print ("ixvitor billing connected");

		// The shop labels are refreshed after every product rather than once after the loop.
		foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {
			print (p.SKU + " cost:" +p.Price);

			if (p.SKU == "1") {
				costs [0] = p.LocalizedPrice;
			}
            if (p.SKU == "2") {
				costs [1] = p.LocalizedPrice;
			}
			if (p.SKU == "4") {
				costs [2] = p.LocalizedPrice;
			}
			if (p.SKU == "8") {
				costs [3] = p.LocalizedPrice;
			}

			// The GUI is looked up again only while scene 1 is active; otherwise the reference
			// from the last LoadLevel is used.
			if (SceneManager.GetActiveScene ().buildIndex == 1) {
				main_gui = GameObject.FindGameObjectWithTag ("GUI");
			}

			if (main_gui != null) {
				for (int i = 1; i < costs.Length+1; i++) {
					main_gui.transform.Find ("constructor/shop/s/"+i).Find ("Button/cost").GetComponent<Text> ().text = costs [i - 1];
				}
			}
        }
    }

	void Update()
	{
		// Polled every frame, so the free-money button is visible only while a rewarded video is
		// ready.
		if (free_money_button != null) {

			if (Advertisement.IsReady ()) 
			{
				free_money_button.SetActive (true);
			} else 
			{
				free_money_button.SetActive (false);
			}

		}
	}
}
