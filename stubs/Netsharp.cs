/*
 * Stand-in for the Netsharp service client and the Nest.Archives inventory service interface
 * (the vendor's 1688 shop back end). Only what Global.asax.cs names is declared here.
 */
using System;

namespace Netsharp.Communication.Client
{
    public static class ServiceFactory
    {
        public static T Create<T>()
        {
            throw new NotSupportedException("没有可用的服务: " + typeof(T).FullName);
        }
    }
}

namespace Nest.Archives.Interface
{
    public interface INInventoryService
    {
        void RefreshAllSalesChannelAccessToken();
    }
}
