// Stand-in for the store's billing back end (Billing): no payment is taken; every purchase is
// answered unpaid unless a test called PayNextPurchaseForTest first, and a restore answers the ids
// paid so far.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing {
    public static class BillingService {
        static readonly List<string> _paid = new List<string>();
        static bool _payNext;

        /// <summary>
        /// Makes the next purchase (only that one) paid.
        /// </summary>
        public static void PayNextPurchaseForTest() {
            _payNext = true;
        }

        public static void Purchase(string productId, Action<bool> paid) {
            bool isPaid = _payNext;
            _payNext = false;
            if (isPaid && !_paid.Contains(productId))
                _paid.Add(productId);
            Debug.Log("[Billing] purchase " + productId + ": " + (isPaid ? "paid" : "unpaid"));
            NextFrame.Run(() => paid?.Invoke(isPaid));
        }

        public static void Restore(Action<string[]> restored) {
            Debug.Log("[Billing] restore: " + (_paid.Count > 0 ? string.Join(", ", _paid) : "nothing paid"));
            var ids = _paid.ToArray();
            NextFrame.Run(() => restored?.Invoke(ids));
        }
    }
}
