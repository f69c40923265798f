// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): free time of the
// employees and scheduling activities.
using System;
using BRAVOVO.Client.DataContracts;
using Sheriff.Client.DataContracts;

namespace ErpService
{
    public partial class SheriffOperations
    {
        public SpaceResult SchAvailableSpace(UserInfo user, SpaceRequest request) => throw new NotImplementedException();
        public void Schedule(UserInfo user, ActivitySchedule schedule) => throw new NotImplementedException();
        public int CreateActivity(UserInfo user, ActivitySchedule schedule) => throw new NotImplementedException();
        public int AutoSchedule(UserInfo user, ActivitySchedule schedule) => throw new NotImplementedException();
        public int AddRelatedActivity(UserInfo user, ActivitySchedule schedule) => throw new NotImplementedException();
    }
}
