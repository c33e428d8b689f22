// Stands in for Unibill (billing): a store that answers unpaid, knows the products of Resources/unibillInventory.json, and owns only what a test marks owned.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Unibill;
using Unibill.Impl;

public class PurchasableItem {
	public string Id { get; private set; }

	public PurchasableItem(string id) {
		Id = id;
	}
}

public enum UnibillState { SUCCESS }

public static class Unibiller {
	public static Action<UnibillState> onBillerReady;
	public static Action<PurchaseFailedEvent> onPurchaseFailed;
	public static Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static Action<PurchasableItem> onPurchaseRefunded;
	public static Action<bool> onTransactionsRestored;

	public static bool Initialised { get; private set; }
	public static PurchasableItem[] AllPurchasableItems { get; private set; }
	public static string[] Errors = new string[0];
	static List<string> owned = new List<string>();

	/// <summary>
	/// In this stub runtimeProducts is ignored and items come only from the inventory file, unlike
	/// Unibill, which adds runtime products to its inventory.
	/// </summary>
	public static void Initialise(List<PurchasableItem> runtimeProducts) {
		var inventory = JsonDocument.Parse(((TextAsset)Resources.Load("unibillInventory")).text);
		AllPurchasableItems = inventory.RootElement.GetProperty("purchasableItems").EnumerateObject().Select(p => new PurchasableItem(p.Name)).ToArray();
		BillerAnswers.Later(() => {
			Initialised = true;
			onBillerReady?.Invoke(UnibillState.SUCCESS);
		});
	}

	public static PurchasableItem GetPurchasableItemById(string id) {
		return AllPurchasableItems.FirstOrDefault(p => p.Id == id);
	}

	public static void initiatePurchase(string id, string developerPayload = "") {
		PurchasableItem item = GetPurchasableItemById(id);
		BillerAnswers.Later(() => {
			if (owned.Contains(id))
				onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item));
			else
				onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item, PurchaseFailureReason.PaymentNotMade));
		});
	}

	public static void restoreTransactions() {
		BillerAnswers.Later(() => {
			foreach (string id in owned)
				onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(GetPurchasableItemById(id)));
			onTransactionsRestored?.Invoke(true);
		});
	}

	public static void SetOwned(string id) {
		owned.Add(id);
	}
}

namespace Unibill {
	public enum PurchaseFailureReason { PurchaseCancelled, PaymentNotMade, ProductAlreadyOwned }

	public class PurchaseEvent {
		public PurchasableItem PurchasedItem { get; private set; }

		public PurchaseEvent(PurchasableItem item) {
			PurchasedItem = item;
		}
	}

	public class PurchaseFailedEvent : PurchaseEvent {
		public PurchaseFailureReason Reason { get; private set; }

		public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason) : base(item) {
			Reason = reason;
		}
	}
}

namespace Unibill.Impl {
	public class BillerAnswers : MonoBehaviour {
		static BillerAnswers instance;
		List<Action> pending = new List<Action>();

		public static void Later(Action answer) {
			if (instance == null) {
				instance = new GameObject("_unibill").AddComponent<BillerAnswers>();
				DontDestroyOnLoad(instance.gameObject);
			}
			instance.pending.Add(answer);
		}

		void Update() {
			Action[] answers = pending.ToArray();
			pending.Clear();
			foreach (Action answer in answers)
				answer();
		}
	}
}
