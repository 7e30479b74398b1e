// Заглушка клиента внешнего POS-сервера платежей (Awesome.Iiko.Pos): без сети.
// Лимиты кошельков держит сама заглушка: их задаёт заглушка iikoFront из своего файла данных или тест.
using System;
using System.Collections.Concurrent;
using Awesome.Iiko.Pos.Clients;
using Awesome.Iiko.Pos.Models;
using Serilog;

namespace Awesome.Iiko.Pos
{
    public class IikoPosClientBuilder
    {
        /// <summary>
        /// Лимиты оплаты по идентификатору кошелька.
        /// </summary>
        public static ConcurrentDictionary<Guid, PaymentLimit> WalletLimits { get; } = new ConcurrentDictionary<Guid, PaymentLimit>();

        private ILogger _logger;

        private IikoPosAuthenticateData _authenticateData;

        public IikoPosClientBuilder SetLogger(ILogger logger)
        {
            _logger = logger;
            return this;
        }

        public IikoPosClientBuilder SetAuthenticateData(IikoPosAuthenticateData authenticateData)
        {
            _authenticateData = authenticateData;
            return this;
        }

        public IPaymentClient GetPaymentClient()
        {
            return new PaymentClient(_logger, _authenticateData);
        }

        private class PaymentClient : IPaymentClient
        {
            private readonly ILogger _logger;

            private readonly IikoPosAuthenticateData _authenticateData;

            public PaymentClient(ILogger logger, IikoPosAuthenticateData authenticateData)
            {
                _logger = logger;
                _authenticateData = authenticateData;
            }

            public PaymentLimit GetPaymentLimit(Guid orderId, Guid walletId)
            {
                WalletLimits.TryGetValue(walletId, out var limit);

                _logger?.Information(
                    "POS {Login}: payment limit of wallet {WalletId} for order {OrderId}: {@Limit}",
                    _authenticateData?.Login,
                    walletId,
                    orderId,
                    limit);

                return limit;
            }
        }
    }
}

namespace Awesome.Iiko.Pos.Clients
{
    public interface IPaymentClient
    {
        PaymentLimit GetPaymentLimit(Guid orderId, Guid walletId);
    }
}

namespace Awesome.Iiko.Pos.Models
{
    public class IikoPosAuthenticateData
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public string Server { get; set; }

        public int? Port { get; set; }
    }

    public class PaymentLimit
    {
        public decimal MinSum { get; set; }

        public decimal MaxSum { get; set; }
    }
}
