/*
 * Reads every product stock list from the front once and writes the result to the log as one
 * structured entry.
 */
using System.Collections.Generic;
using Resto.Front.Api;
using Resto.Front.Api.Data.ProductStocks;
using Serilog;

namespace TestPlugin.TestCases.Examples
{ 
    public static class StocksExamples
    {
        public static void GetStocks(Stack<System.IDisposable> subscriptions)
        {
            var stocks = PluginContext.Operations.GetProductStocksLists();
            Log.Information("{Stocks}", stocks);
        }
    }
}
