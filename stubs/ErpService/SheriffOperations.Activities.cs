// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): starting and ending
// an activity, and signing and sending its service order.
using System;
using BRAVOVO.Client.DataContracts;
using Sheriff.Client.DataContracts;

namespace ErpService
{
    public partial class SheriffOperations
    {
        public void StartActivity(UserInfo user, ActivityStart start) => throw new NotImplementedException();
        public void EndActivity(UserInfo user, ActivityEnd end) => throw new NotImplementedException();
        public void SignOrdenDeServicio(UserInfo user, OrderSignature signature) => throw new NotImplementedException();
        public void SendEmail(UserInfo user, OrderEmail email) => throw new NotImplementedException();
    }
}
