/*
 * Plain record of one user: numeric id, badge number, name, card, privilege, two password fields,
 * a group id and an optional access date range.
 */
using System;

namespace OBMEVAN.Data.Model
{
    public class UserInfo
    {
        public int UserId;
        public string BadgeNumber;
        public string Name;
        public string CardNo;
        public int Privilege;
        public string PassWord;
        public string MVerifyPass;
        public int MorecardGroupId;
        public DateTime? AccStartDate;
        public DateTime? AccEndDate;
    }
}
