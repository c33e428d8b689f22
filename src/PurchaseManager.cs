/*
 * Wraps the Unibill store in one persistent PurchaseManager. CreatePurchaseManager makes or adopts
 * the instance, and Initialize subscribes to Unibill's events on Android. reInitialize, which also
 * runs after each app resume, starts Unibill and turns purchasesEnabled on once the biller is
 * ready. PurchaseItem allows one pending purchase at a time and stores the caller's handler and
 * quantity. Unibill's completion and failure callbacks flow into ProcessTransaction, which runs
 * and clears that handler or, if none is set, offers the product to GameGlobal's restore path.
 * RestorePurchases sets isRestoring so completions are counted as restored items instead of going
 * to a handler.
 */
#define UNITY_ANDROID
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Unibill;
using Unibill.Impl;
using System.Globalization;
using GooglePlayGames;

// Handy purchasing functions

public delegate void PurchaseCompleteHandler(string purchaseID, int quantity, object transaction, bool success);

public delegate void ProcessRestoreTransaction(string purchaseID, int quantity, object transaction, bool success);

public class PurchaseManager : MonoBehaviour {

    /// <summary>
    /// The GameObject hosting the instance, which DontDestroyOnLoad keeps across scene loads.
    /// </summary>
    private static GameObject purchaseManagerGlobal;
    /// <summary>
    /// PurchaseItem sets this on every started purchase. When it is true and Unibill is
    /// initialised, a successful non-restore completion shows a thank-you alert.
    /// </summary>
    static bool AutoDisplayPurchaseCompleteAlert = true;

    public void Awake() {
        if (instance == null && GetComponent<PurchaseManager>() == null) {
            Debug.Log("Auto Create Purchase Manager");
            CreatePurchaseManager(gameObject);
        }
        Debug.Log("Purchase Manager is awake!");
    }

    public void Start() {

        GameGlobal.EnableRemoveAdButton();

    }

    /// <summary>
    /// The id of the latest item reported during a restore, set before
    /// GameGlobal.RestoreRemoveAdToken sees it.
    /// </summary>
    public static string RestoredPurchaseID;

    public static PurchaseManager instance {
        get;
        private set;
    }

    /// <summary>
    /// Set when a purchase starts. It is cleared by ProcessTransaction, by Initialize, and when
    /// PurchaseItem finds no item for the id.
    /// </summary>
    private bool alreadyInTransaction = false;
    /// <summary>
    /// reInitialize resets this to false first, so purchases are refused until the biller reports
    /// ready or is found already initialised.
    /// </summary>
    public bool purchasesEnabled = false;

    /// <summary>
    /// Set by RestorePurchases or setRestoreFlag and cleared by UBonTransactionsRestored and
    /// PurchaseItem. While it is true, completion events count as restores.
    /// </summary>
    public bool isRestoring {
        get;
        private set;
    }

    /// <summary>
    /// Counts the items restored in the current restore. RestorePurchases resets it, and the
    /// restore alert reports it.
    /// </summary>
    int restoreCount = 0;

    public static string userId { get; private set; }

    /// <summary>
    /// Holds the callback for the pending purchase. ProcessTransaction invokes it once and then
    /// sets it to null.
    /// </summary>
    private PurchaseCompleteHandler currentHandler;

    /// <summary>
    /// Returns true whatever value showAlert has.
    /// </summary>
    public static bool CanMakePurchases( bool showAlert ) {

        return true;
    }

    /// <summary>
    /// Set to true the first time reInitialize runs on Android.
    /// </summary>
    public static bool isUsingUniBill;

    /// <summary>
    /// The host object is created or adopted only while no instance exists, and only then does
    /// Initialize run. DontDestroyOnLoad runs on every call.
    /// </summary>
    public static void CreatePurchaseManager( GameObject go = null ) {

        if ( instance == null ) {

            Debug.Log("Creating purchase object!");

            if ( go == null ) {
                
                purchaseManagerGlobal = new GameObject("_purchaseManagerGlobal");
            }
            else {

                purchaseManagerGlobal = go;
            }

            // An existing component on the host is reused before a new one is added, so the object
            // never carries two managers.
            instance = purchaseManagerGlobal.GetComponent<PurchaseManager>();

            if ( instance == null ) {
                instance = purchaseManagerGlobal.AddComponent<PurchaseManager>();
            }

            Initialize();
        }

        GameObject.DontDestroyOnLoad( purchaseManagerGlobal );
    }

    public static void RemoveObserver() {
    }

    /// <summary>
    /// Runs from Initialize and after each resume. The ready handler is registered only on the
    /// first call, through didInit, so later resumes do not stack duplicate subscriptions. Each
    /// call disables purchases, then either starts Unibill after 3 seconds or re-enables purchases
    /// at once if Unibill is already initialised.
    /// </summary>
    public static void reInitialize() {

        instance.purchasesEnabled = false;

        if ( Application.platform == RuntimePlatform.Android ) {

        	if (!didInit) {

     		   	didInit = true;         

				// Re-enables purchases whatever state value the ready event passes in.
				Unibiller.onBillerReady += (state) => {

					foreach ( PurchasableItem pi in Unibiller.AllPurchasableItems ) {
					}
					instance.purchasesEnabled = true;
				};

                isUsingUniBill = true;
			}
			 
				if ( !Unibiller.Initialised ) {

					instance.StartCoroutine ( instance.initUnibillerWithDelay( 3.0f ) );

				} else {
					instance.purchasesEnabled = true;
				}
        }
    }
    
    /// <summary>
    /// Waits delay seconds before calling Unibiller.Initialise, and skips the wait when delay is 0
    /// or less. It runs as a coroutine on the instance, so destroying the host stops it.
    /// </summary>
    IEnumerator initUnibillerWithDelay(float delay) {
    
        if (delay > 0) {
        	yield return new WaitForSeconds(delay);
        }

        Unibiller.Initialise(null);
    }

    /// <summary>
    /// A static field, so the one-time subscription in reInitialize holds across every call.
    /// </summary>
    private static bool didInit = false;

    /// <summary>
    /// Resets the transaction state. On Android it subscribes the four Unibill handlers and hooks
    /// reInitialize to PBInfo's resume event. On other platforms purchasesEnabled stays false, so
    /// each PurchaseItem call fails at once through its handler.
    /// </summary>
    private static void Initialize()
    {
        instance.purchasesEnabled = false;

        instance.alreadyInTransaction = false;

        Debug.Log("Initializing Purchase Manager");

        if (Application.platform == RuntimePlatform.Android) {
            Unibiller.onPurchaseFailed += instance.UBonPurchaseFailed;
            Unibiller.onPurchaseCompleteEvent += instance.UBonPurchaseCompleteEvent;
            Unibiller.onPurchaseRefunded += instance.UBonPurchaseRefunded;
            Unibiller.onTransactionsRestored += instance.UBonTransactionsRestored;
            reInitialize();
            PBInfo.onResumeAfterPause += reInitialize;
        }
        else {
            Debug.Log("Purchases not available!");
        }
    }

#region Unibill
	/// <summary>
	/// Logs the cancellation with the item id and reports it through purchaseError.
	/// </summary>
	private void UBonPurchaseCancelled( PurchasableItem pi ) {

        string msg = "Purchase Cancelled";
        
		PBInfo.LogEvent("PurchaseFail", pi.Id);

        purchaseError(pi, msg);
	}
    /// <summary>
    /// Set for ProductAlreadyOwned so purchaseError shows the message that suggests restoring.
    /// purchaseError clears it after use.
    /// </summary>
    private bool alreadyOwned;

    /// <summary>
    /// Chooses the alert title from the reason: 'Item already purchased' for ProductAlreadyOwned,
    /// 'Purchase Cancelled' for a cancellation, and 'Purchase Failed' for anything else.
    /// </summary>
    private void UBonPurchaseFailed(Unibill.PurchaseFailedEvent pfe) {

        string msg = "Purchase Failed";

		PBInfo.LogEvent("PurchaseFail", pfe.PurchasedItem.Id + ":" + pfe.Reason);

        alreadyOwned = false;
        
        if ( pfe.Reason == Unibill.PurchaseFailureReason.ProductAlreadyOwned ) {
            
            msg = "Item already purchased";
            alreadyOwned = true;

        } else if ( pfe.Reason == Unibill.PurchaseFailureReason.PurchaseCancelled ) {
            msg = "Purchase Cancelled";
        }
        
        purchaseError(pfe.PurchasedItem, msg);
    }

    /// <summary>
    /// Reports the failure to the pending handler with product id "FAILED" and the reason text as
    /// the transaction object, then shows an alert titled with that reason.
    /// </summary>
    private void purchaseError(PurchasableItem pi, string reason) {
        PurchaseManager.ProcessTransaction ( "FAILED", currentQuantity, reason, false);
		AlertBoxDialog.ShowAlertBox(null, reason, (alreadyOwned) ? "It appears this item has already been purchased, try restoring your purchases." : "Unable to complete purchase at this time. Please try again later.");
        alreadyOwned = false;
    }

	/// <summary>
	/// During a restore, each completion increments restoreCount and offers the item to
	/// GameGlobal.RestoreRemoveAdToken, running OnRestoreItem when that call returns false. Outside
	/// a restore, the event goes to ProcessTransaction with the quantity stored by PurchaseItem.
	/// </summary>
	private void UBonPurchaseCompleteEvent(Unibill.PurchaseEvent pe) {

        
        if ( isRestoring ) {
            restoreCount++;
            RestoredPurchaseID = pe.PurchasedItem.Id;
            if (!GameGlobal.RestoreRemoveAdToken( RestoredPurchaseID )) {
                if ( GameGlobal.OnRestoreItem != null ) {
                    GameGlobal.OnRestoreItem.Execute();
                }
            }
        }
        else {
			PBInfo.LogEvent("PurchaseSuccess", pe.PurchasedItem.Id);
	        PurchaseManager.ProcessTransaction ( pe.PurchasedItem.Id, currentQuantity, pe, true );

            if ( Unibiller.Initialised && AutoDisplayPurchaseCompleteAlert ) {
    					AlertBoxDialog.ShowAlertBox(null, "Purchase Completed", "Thank you for your purchase.");
            }
        }
	}

    private void UBonPurchaseRefunded(PurchasableItem pi) {
    }
    /// <summary>
    /// Ends the restore. The success alert needs both a true flag and at least one item, so success
    /// with restoreCount 0 still shows 'Unable to Restore'.
    /// </summary>
    private void UBonTransactionsRestored(bool success) {
        isRestoring = false;
		if ( success && restoreCount > 0 ) {
			PBInfo.LogEvent("PurchaseSuccess", "Restored");
			AlertBoxDialog.ShowAlertBox("Items Restored", restoreCount + " items have been successfully restored.");
		}
		else {
			AlertBoxDialog.ShowAlertBox("Unable to Restore", "No items were found that could be restored.");
		}
    }
#endregion
#region Delegates

    /// <summary>
    /// Works on Android only and does nothing while a restore is already running. The counter
    /// resets before restoreTransactions so the alert reports only this run.
    /// </summary>
    public static void RestorePurchases() {

        if ( Application.platform == RuntimePlatform.Android ) {
            if ( !instance.isRestoring ) {
                instance.restoreCount = 0;
                instance.isRestoring = true;

                Unibiller.restoreTransactions();
            }
        }        
    }
#endregion

    /// <summary>
    /// ProcessTransaction invokes this with the product id after each successful purchase, in
    /// addition to the per-purchase handler.
    /// </summary>
    public static Action<string> onPurchaseSuccess;
    
    public static void setRestoreFlag (bool val ) {
        instance.isRestoring = val;
    }

    /// <summary>
    /// Returns GameGlobal.hasAds as it is.
    /// </summary>
    public static bool validateAdUpgrade() {

        if ( GameGlobal.hasAds ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds a culture name from characters 0-1 and 3-4, so en_US@currency=USD becomes en-US.
    /// Returns null when there is no '@', the string is under 5 characters, character 2 isn't '_',
    /// or CultureInfo rejects the name. The length test comes before the index, so "e@" returns
    /// null without throwing.
    /// </summary>
    static System.Globalization.CultureInfo cultureInfoFromIOSLocale( string iosLocale )
    {
        CultureInfo individualCulture = null;
        // iOS locale looks like en_US@currency=USD
        if (!iosLocale.Contains("@") || iosLocale.Length < 5 || iosLocale[2] != '_')
        {
            return individualCulture;
        }


        string culture = iosLocale.Substring(0, 2) + "-" + iosLocale.Substring(3, 2);
        Debug.Log("new locale: " + culture);
        try
        {
            individualCulture = new CultureInfo(culture);
        }
        catch (Exception exp)
        {
            Debug.Log("error => " + exp.Message);
            individualCulture = null;
        }
        return individualCulture;
    }

    /// <summary>
    /// Clears alreadyInTransaction before any callback runs. With a handler set, it logs the last
    /// Unibill error on failure, then invokes the handler and clears it. With no handler, it offers
    /// the product id to GameGlobal.RestoreRemoveAdToken. In both cases onPurchaseSuccess fires
    /// when success is true.
    /// </summary>
    private static void ProcessTransaction (string productID, int quantity, object rawTransaction, bool success ) {

        Debug.Log("\n**********\nprocessTransaction called : " + productID + "\n**********\n");
        instance.alreadyInTransaction = false;

        if (instance.currentHandler != null) {  
            if ( !success ) {
                if ( Unibiller.Errors != null && Unibiller.Errors.Length >0 ) {
                    Debug.Log("purchased failed - " + Unibiller.Errors[Unibiller.Errors.Length-1].ToString());
                } else {
                    Debug.Log("purchased failed - unknown reason");
                }
            }
            instance.currentHandler(productID, quantity, rawTransaction, success);
            instance.currentHandler = null;
        }
        else {
            if (!GameGlobal.RestoreRemoveAdToken(productID)) {
                if ( GameGlobal.OnRestoreItem != null) {
                    GameGlobal.OnRestoreItem.Execute();
                }
            }
            else {
                Debug.Log("Current Handler is not set!");
            }
        }

        if ( success && onPurchaseSuccess != null ) {
            onPurchaseSuccess(productID);
        }
    }
     
     /// <summary>
     /// Set on every PurchaseItem call, including refused ones, and passed back to handlers by both
     /// the completion path and the failure path.
     /// </summary>
     private int currentQuantity;

    /// <summary>
    /// Each refusal calls handler synchronously with success false and a null transaction, without
    /// first checking handler for null. A call is refused when purchases are disabled, a purchase
    /// is pending, or the id matches no item.
    /// </summary>
    public static void PurchaseItem (string purchaseID, int quantity, PurchaseCompleteHandler handler, bool autoShowSuccessAlert = true ) {

        PBInfo.LogEvent("PurchaseAttempt", purchaseID.ToLower());

        instance.currentQuantity = quantity;

        if (instance.purchasesEnabled && instance.alreadyInTransaction == false) {
            instance.alreadyInTransaction = true;
            instance.currentHandler = handler;

            Debug.Log("Attempting to buy " + quantity + " of " + purchaseID);
            AutoDisplayPurchaseCompleteAlert = autoShowSuccessAlert;
         
            
            instance.currentQuantity = quantity;     
            // Clearing this sends the coming completion event to ProcessTransaction instead of the
            // restore counter.
            instance.isRestoring = false;

            PurchasableItem pi = Unibiller.GetPurchasableItemById(purchaseID);

            if ( pi != null ) {
            } else {
                instance.alreadyInTransaction = false;
                handler(purchaseID, quantity, null, false);
                return;
            }

            // The result arrives later through UBonPurchaseCompleteEvent or UBonPurchaseFailed.
            Unibiller.initiatePurchase(purchaseID, "");
        }
        else {
            // A call refused while a purchase is pending leaves currentHandler pointing at the
            // first purchase's handler.
            if ( instance.alreadyInTransaction == true ) {    
                Debug.Log("Already waiting on transaction to complete!");
                handler(purchaseID, quantity, null, false);
            }
            else {        
                instance.currentHandler = null;
                Debug.Log("Purchases disabled");
                handler(purchaseID, quantity, null, false);
            }
        }
    }
    
    void OnDestroy() {
        
        if ( Application.platform == RuntimePlatform.Android) {
        }
            
    }
}
