namespace SyreRel.API.Features.Transactions;

public static class GetTransactions
{
    /// <summary>
    /// Sort keys for transactions: the document's number or its date.
    /// </summary>
    public enum OrderBy
    {
        AccountDocumentCustomId = 1,
        AccountDocumentDate = 2
    }

    public enum OrderType
    {
        Ascending = 1,
        Descending = 2
    }
}
