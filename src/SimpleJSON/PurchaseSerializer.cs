/*
 * Parses JSON replies from purchase and login calls into result objects. Each reads the boolean
 * success field. On success, BuyResult also builds a PurchaseItem from the item object; on
 * failure, both wrap the error string in an InAppError.
 */
using System;

namespace SimpleJSON
{
    public class BuyResult
    {
        private bool _success;
        private PurchaseItem _purchaseItem;
        private InAppError _error;

        public static BuyResult FromJson(String json)
        {
            BuyResult br = new BuyResult();
            JSONNode jsonNode = JSON.Parse(json);
            br._success = jsonNode["success"].AsBool;
            // Only one of _purchaseItem and _error is set, so callers should check IsSuccess
            // before reading either; the other getter returns null.
            if (br._success)
            {
                br._purchaseItem = PurchaseItem.FromJson(jsonNode["item"].AsObject);
            }
            else {
                br._error = InAppError.Create((string) jsonNode["error"]);
            }
            return br;
        }

        public InAppError GetError()
        {
            return _error;
        }

        public bool IsSuccess()
        {
            return _success;
        }

        public PurchaseItem GetPurchaseItem()
        {
            return _purchaseItem;
        }
    }

    public class LoginResult
    {
        private bool _success;
        private InAppError _error;

        public static LoginResult FromJson(String json)
        {
            LoginResult lr = new LoginResult();
            JSONNode jsonNode = JSON.Parse(json);
            lr._success = jsonNode["success"].AsBool;
            // A successful login leaves _error null.
            if (!lr._success)
                lr._error = InAppError.Create((string)jsonNode["error"]);
            return lr;
        }

        public bool IsSuccess()
        {
            return _success;
        }


        public InAppError GetError()
        {
            return _error;
        }
    }
}
