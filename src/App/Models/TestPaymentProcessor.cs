/*
 * Registers a test payment type with the POS front API. Almost every hook is an empty body, and
 * the two boolean queries return false. The only active behaviour is in OnPaymentAdded: after an
 * item is added, the cashier is asked whether to use the exact amount, and on yes the item's sum
 * is set to the order's full sum. Failures there go to the static Serilog logger instead of back
 * to the caller.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.UI;
using Serilog;
using System;
using Resto.Front.Api.Data.Discounts;

namespace TestPlugin.App.Models
{
    public class TestPaymentProcessor : IPaymentProcessor
    {
        #region Properties

        /// <summary>
        /// Title and question text of the yes/no popup shown in OnPaymentAdded.
        /// </summary>
        private const string PaymentDialogTitle =
            "TestPaymentProcessor";

        private const string PaymentDialogMessage =
            "Добавить с точной суммой?";

        /// <summary>
        /// Key and display name of this payment system, and PaymentSystemName also appears in the
        /// error log entry.
        /// </summary>
        public string PaymentSystemKey      => "TESTP";

        public string PaymentSystemName => "TestPaymentType";

        #endregion

        #region Public methods

        /// <summary>
        /// Returns false for every sum, order, payment type and context.
        /// </summary>
        public bool CanPaySilently(
            decimal      sum,
            Guid?        orderId,
            Guid         paymentTypeId,
            IPaymentDataContext context)
        {
            return false;
        }

        /// <summary>
        /// Gathers nothing, so no data is placed in the context before payment.
        /// </summary>
        public void CollectData(
            Guid          orderId,
            Guid          paymentTypeId,
            IUser         cashier,
            IReceiptPrinter printer,
            IViewManager  viewManager,
            IPaymentDataContext context)
        {
        }


        /// <summary>
        /// Emergency cancellation does nothing, whether or not a view manager is given.
        /// </summary>
        public void EmergencyCancelPayment(
            decimal       sum,
            Guid?         orderId,
            Guid          paymentTypeId,
            Guid          transactionId,
            IPointOfSale  pointOfSale,
            IUser         cashier,
            IReceiptPrinter printer,
            IViewManager  viewManager,
            IPaymentDataContext context)
        {
        }

        public void EmergencyCancelPaymentSilently(
            decimal       sum,
            Guid?         orderId,
            Guid          paymentTypeId,
            Guid          transactionId,
            IPointOfSale  pointOfSale,
            IUser         cashier,
            IReceiptPrinter printer,
            IPaymentDataContext context)
        {

        }

        /// <summary>
        /// Example: an order has a full sum of 1500 and the item is added for 1000. Answering yes
        /// sets the item to 1500, and answering no leaves it at 1000. The change passes two null
        /// decimals and uses the plugin-level credentials from PluginContext.
        /// </summary>
        public void OnPaymentAdded(
            IOrder             order,
            IPaymentItem       paymentItem,
            IUser              cashier,
            IOperationService  operations,
            IReceiptPrinter    printer,
            IViewManager       viewManager,
            IPaymentDataContext context)
        {
            // A failure in the popup or in the sum change is only logged and does not propagate
            // out of this hook.
            try
            {
                var shouldAddPaymentWithExactSum = viewManager.ShowYesNoPopup(
                    PaymentDialogTitle,
                    PaymentDialogMessage);

                if (shouldAddPaymentWithExactSum)
                {
                    operations.ChangePaymentItemSum(
                        order.FullSum,
                        default(decimal?),
                        default(decimal?),
                        paymentItem,
                        order,
                        PluginContext.Credentials);
                }
            }
            catch (Exception exception)
            {
                Log.Error(
                    exception,
                    "Failed to showing popup 'Add with exact amount?' on added payment system '{PaymentSystemName}'",
                    PaymentSystemName);
            }
        }


        /// <summary>
        /// Returns false for every call and opens no view.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(
            IOrder            order,
            IPaymentItem      paymentItem,
            IUser             cashier,
            IOperationService operationService,
            IReceiptPrinter   printer,
            IViewManager      viewManager,
            IPaymentDataContext context)
            {
                return false;
            }

        /// <summary>
        /// Interactive payment does nothing, so no amount is charged or recorded here.
        /// </summary>
        public void Pay(
            decimal            sum,
            IOrder             order,
            IPaymentItem       paymentItem,
            Guid               transactionId,
            IPointOfSale       pointOfSale,
            IUser              cashier,
            IOperationService  operationService,
            IReceiptPrinter    printer,
            IViewManager       viewManager,
            IPaymentDataContext context)
        {
        }

        /// <summary>
        /// Silent payment is empty as well.
        /// </summary>
        public void PaySilently(
            decimal      sum,
            IOrder       order,
            IPaymentItem paymentItem,
            Guid         transactionId,
            IPointOfSale pointOfSale,
            IUser        cashier,
            IReceiptPrinter printer,
            IPaymentDataContext context)
        {
        }

        /// <summary>
        /// Refunds with an order do nothing.
        /// </summary>
        public void ReturnPayment(
            decimal      sum,
            Guid?        orderId,
            Guid         paymentTypeId,
            Guid         transactionId,
            IPointOfSale pointOfSale,
            IUser        cashier,
            IReceiptPrinter printer,
            IViewManager viewManager,
            IPaymentDataContext context)
        {

        }

        /// <summary>
        /// Takes no context parameter, unlike the other hooks, and its body is empty.
        /// </summary>
        public void ReturnPaymentWithoutOrder(
            decimal      sum,
            Guid?        orderId,
            Guid         paymentTypeId,
            IPointOfSale pointOfSale,
            IUser        cashier,
            IReceiptPrinter printer,
            IViewManager viewManager)
        {

        }

        #endregion
    }
}
