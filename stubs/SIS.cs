// Stand-in for the in-app purchase kit's funds store: balances kept in memory, each starting at 0.
// It sells nothing and answers unpaid; only a test's own SetFunds call gives funds.
using System.Collections.Generic;

namespace SIS
{
    public static class DBManager
    {
        private static readonly Dictionary<string, int> funds = new Dictionary<string, int>();

        public static int GetFunds(string currency)
        {
            int amount;
            return funds.TryGetValue(currency, out amount) ? amount : 0;
        }

        public static void SetFunds(string currency, int amount)
        {
            funds[currency] = amount;
        }
    }
}
