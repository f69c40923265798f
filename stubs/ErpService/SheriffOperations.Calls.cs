// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): service calls, the
// employees' online status and registration requests.
using System;
using BRAVOVO.Client.DataContracts;
using Sheriff.Client.DataContracts;

namespace ErpService
{
    public partial class SheriffOperations
    {
        public int CreateCall(UserInfo user, CallRequest call) => throw new NotImplementedException();
        public void CloseCall(UserInfo user, CallClose close) => throw new NotImplementedException();
        public bool ToogleOnlineStatus(UserInfo user, GeoLocation location) => throw new NotImplementedException();
        public int RegRequestAdd(UserInfo user, Sheriff.Data.RegRequest request) => throw new NotImplementedException();
        public void RegRequestUpdate(UserInfo user, Sheriff.Data.RegRequest request) => throw new NotImplementedException();
        public void RegRequestApprove(UserInfo user, Sheriff.Data.RegRequest request) => throw new NotImplementedException();
    }
}
