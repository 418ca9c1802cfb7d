/// <summary>
/// Reports finished transactions to users/doneTransaction, sending the user id and the transaction
/// ids joined by commas.
/// </summary>
public class TransactionDoneRequest : BaseRequest<string> {
    public TransactionDoneRequest(OnResponseDelegate callback) : base("users/doneTransaction", callback) {}

    public TransactionDoneRequest SetData(long userId, int[] transactionIds) {
        // SECTION: convert transactionIds int[] to string
        string strTransactionIds = string.Empty;
		foreach (int item in transactionIds) {
            // An empty result marks the first item, so ids {3, 7, 9} give "3,7,9" and an empty
            // array sends an empty string.
            if (strTransactionIds == string.Empty) {
                strTransactionIds = item.ToString();
            }else {
                strTransactionIds += "," + item;
            }
        }
		// ENDSECTION

        var fileds = new System.Collections.Generic.Dictionary<string, string> {
			 { "userId", userId.ToString() },
			 { "transactionIds", strTransactionIds }
		};

        // Resolves to the inherited dictionary SetData, which URL-encodes both fields into the
        // body.
        SetData(fileds);

        return this;
    }
}
