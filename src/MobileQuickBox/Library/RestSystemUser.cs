/*
 * Plain data carriers with public get/set properties and no logic: a user record holding name,
 * contact, birth date, device, store, login and status fields, and a reward entry pairing a note
 * with a point amount. The empty constructors leave strings null, numbers zero, flags false and
 * dob at DateTime.MinValue.
 */
using System;

namespace MobileQuickBox.Library
{
    public class RestSystemUser
    {
        public RestSystemUser()
        {

        }


        public string fname { get; set; }
        public string lname { get; set; }
        public string username { get; set; }
        public DateTime dob { get; set; }
        public string email { get; set; }
        public string postcode { get; set; }
        public string devName { get; set; }
        public string devToken { get; set; }
        public string prefStore { get; set; }

        public string password { get; set; }
        public string isFbLogin { get; set; }
        public string accessToken { get; set; }
        public int id { get; set; }
        public int gender { get; set; }
        public bool isUnsubscribed { get; set; }
        public string errorMsg { get; set; }
        public string mobile { get; set; }

    }

    public class RestReward
    {

        public RestReward()
        {

        }
        public string note { get; set; }
        /// <summary>
        /// A double, so fractional point amounts are kept.
        /// </summary>
        public double point { get; set; }

    }

}
