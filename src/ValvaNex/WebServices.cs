/*
 * Wraps the roster server's HTTP endpoints as static methods, each sending one request through
 * RestSharp and reporting the result through a wsCallback. Every method follows the same path:
 * check that Android reports an active network, build a new RestClient on the server address, fill
 * the {…} placeholders in the resource path with AddUrlSegment, optionally attach a JSON body,
 * then run ExecuteAsync and pass the raw response text to the callback. Apart from the shared
 * timeout and the server address read from MainApplication, nothing is kept between calls. Callers
 * parse the returned content themselves. loginRequest is the one method whose base URL comes from
 * ServiceUrl instead of the stored address.
 */
using System;
using System.Linq;
using Android.Net;
using MobileQuickBox;
using MobileQuickBox.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RestSharp;

namespace ValvaNex
{
	/// <summary>
	/// Has no instance state because every member is static. Each request method returns right away
	/// and leaves the outcome to the callback, so code placed after a call cannot rely on the
	/// request having finished.
	/// </summary>
	class WebServices
	{
		/// <summary>
		/// Per-request timeout in milliseconds, as RestRequest.Timeout reads it. 10000 gives each
		/// call ten seconds before it ends with a status other than Completed.
		/// </summary>
		const int timeout = 10000;
        /// <summary>
        /// isComplete is true only when RestSharp reports ResponseStatus.Completed. That status
        /// covers any HTTP reply, including error status codes, so callers must still inspect
        /// content. isComplete is false with null content when no network is active, and false with
        /// whatever content arrived after a transport error, abort or timeout.
        /// </summary>
        public delegate void wsCallback(bool isComplete, string content);
        /// <summary>
        /// Read on every call instead of cached, so a change to MainApplication.serverAddr applies
        /// to the next request. Each method builds a fresh RestClient from this value.
        /// </summary>
        private static string web_url
        {
            get
            {
                return MainApplication.serverAddr;
            }
        }
		/// <summary>
		/// A non-null ActiveNetworkInfo counts as online. This shows only that some network is
		/// active, not that the server answers, so requests that pass this check can still end in
		/// the callback's false branch.
		/// </summary>
		private static bool isInternetAvailable()
		{
			// Requires MainApplication.baseContext to be set before any request method runs.
			// "connectivity" is the Android system service name that returns a
			// ConnectivityManager.
			ConnectivityManager connectivityManager = (ConnectivityManager)MainApplication.baseContext.GetSystemService ("connectivity");
			var activeConnection = connectivityManager.ActiveNetworkInfo;
			if (activeConnection == null)
				return false;
			else
				return true;
		}


		/// <summary>
		/// Fetches the company list and takes no parameters besides the callback.
		/// </summary>
		public static void GetAllCompanies(wsCallback callback)
		{
			// Offline path: the callback fires synchronously with (false, null) before this method
			// returns. Online, it fires later from ExecuteAsync. Callers must handle both timings.
			if (!isInternetAvailable ())
            {
                callback(false, null);
				return;
			}
			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterGetAllCompanies", Method.GET);
			request.Timeout = timeout;
			// ExecuteAsync returns at once. The lambda runs when the response, failure or timeout
			// arrives, and it forwards response.Content unparsed on both branches.
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get companies complete");
                    callback(true, response.Content);
					
				}else
                {
                    System.Console.WriteLine("get companies error.");
                    callback(false, response.Content);
                }
			});
		}

		/// <summary>
		/// Loads timesheets for one user. For example, id "42" gives GET
		/// /RosterGetTimeSheetsForUser/42 under web_url.
		/// </summary>
		public static void GetTimeSheets(string id, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}
			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterGetTimeSheetsForUser/{id}", Method.GET);
			request.Timeout = timeout;
			// The name passed to AddUrlSegment must match the placeholder text exactly for the
			// value to be substituted into the path.
			request.AddUrlSegment ("id", id);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get timesheet complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("get timesheet error.");
                    callback(false, response.Content);
				}
			});
		}

        /// <summary>
        /// Posts an edited timesheet. id and pass go into the path, and the timesheet, typed Object
        /// so any serializable value is accepted, is turned into indented JSON by JsonConvert and
        /// sent as the body.
        /// </summary>
        public static void UpdateTimeSheet(string id, string pass, Object timesheet, wsCallback callback)
		{
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }

			var restClient = new RestClient(web_url);
            var request = new RestRequest("/RosterUpdateCheckInWithTimesheet/{id}/{pass}", Method.POST);
            request.Timeout = timeout;
            
			request.AddUrlSegment("id", id);
            request.AddUrlSegment("pass", pass);
            request.RequestFormat = DataFormat.Json;
            // With ParameterType.RequestBody, the first argument is the content type and the
            // second is the body text. The already-serialized string is therefore sent as it is,
            // not serialized again by RestSharp.
            request.AddParameter("application/json", JsonConvert.SerializeObject(timesheet, Newtonsoft.Json.Formatting.Indented), ParameterType.RequestBody);
            restClient.ExecuteAsync(request, (response) =>
			{
				if (response.ResponseStatus == ResponseStatus.Completed)
				{
                    System.Console.WriteLine("CheckIn timesheet complete");
                    callback(true, response.Content);
				}else
                {
                    System.Console.WriteLine("checkIn timesheet error.");
                    callback(false, response.Content);
                }
			});
		}

        /// <summary>
        /// Same request shape as UpdateTimeSheet but posts to RosterCheckInWithTimesheet. Both
        /// methods write identical console messages, so the log alone does not show which one ran.
        /// </summary>
        public static void SubmitNewTimesheet(string id, string pass, Object timesheet, wsCallback callback)
        {
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }
   
			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterCheckInWithTimesheet/{id}/{pass}", Method.POST);
			request.Timeout = timeout;
            request.AddUrlSegment("id", id);
            request.AddUrlSegment("pass", pass);
            request.RequestFormat = DataFormat.Json;
            // JsonConvert, not RestSharp, decides property names and formats here, so the body
            // matches UpdateTimeSheet's for the same object.
            request.AddParameter("application/json", JsonConvert.SerializeObject(timesheet, Newtonsoft.Json.Formatting.Indented), ParameterType.RequestBody);
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
                {
					System.Console.WriteLine("CheckIn timesheet complete");
                    callback(true, response.Content);
				}else
                {
                    System.Console.WriteLine("checkIn timesheet error.");
                    callback(false, response.Content);
                }
			});
		}

		/// <summary>
		/// Sends a POST with no body, so both credentials travel only in the path. For example, id
		/// "7" and pass "abc" give /RosterCheckUserPermission/7/abc.
		/// </summary>
		public static void CheckUserPermission(string id, string pass, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterCheckUserPermission/{id}/{pass}", Method.POST);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            request.AddUrlSegment("pass", pass);
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("check user permission complete");
                    callback(true, response.Content);
				}
                else
				{
					System.Console.WriteLine("check user permission error " );
                    callback(false, response.Content);
				}
			});
		}

        /// <summary>
        /// Takes systemToken but places it in the {pass} placeholder, as the other token-taking
        /// methods do. The callback gets the statistics as raw text.
        /// </summary>
        public static void GetWorkingHoursStatistics(string id, string systemToken, wsCallback callback)
        {
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterGetWorkingStatisticById/{id}/{pass}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            // The segment name "pass" must match the {pass} placeholder in the path above for the
            // token to be substituted.
            request.AddUrlSegment("pass", systemToken);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get hours complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("get hours error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Returns the projects for the user id as raw JSON text. Parsing is left to the caller.
		/// </summary>
		public static void GetProjectList(string id, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("RosterGetUserProjectList/{id}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
				if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get project complete");
                    callback(true, response.Content);
				}
                else
				{
					System.Console.WriteLine("get project error ");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// The placeholder here is the upper-case {ID}, and AddUrlSegment uses the same "ID" name.
		/// Changing one without the other leaves the placeholder unsubstituted.
		/// </summary>
		public static void GetUnConfirmedTaskList(string userId, wsCallback callback)
		{
			if (!isInternetAvailable ())
            {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("RosterGetUnConfirmedTaskList/{ID}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("ID", userId);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get taskList complete");
                    callback(true, response.Content);
				}
                else
				{
					System.Console.WriteLine("get taskList error ");
                    callback(false, response.Content);
				}
			});
		}

        /// <summary>
        /// Filters by both user and project: userId fills {id} and projId fills {pjId}. It logs the
        /// same messages as GetUnConfirmedTaskList.
        /// </summary>
        public static void getTaskList(string userId, string projId, wsCallback callback)
        {
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }

			var restClient = new RestClient(web_url);
			var request = new RestRequest("RosterGetUserTaskList/{id}/{pjId}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", userId);
            request.AddUrlSegment("pjId", projId);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get taskList complete");
                    callback(true, response.Content);
				}
                else
				{
					System.Console.WriteLine("get taskList error ");
                    callback(false, response.Content);
				}
			});
        }

		/// <summary>
		/// Issues the cancel as a GET with the task id as a third path segment. No body is sent, so
		/// the id and token in the path are all the server receives.
		/// </summary>
		public static void CancelSchedule(string id, string systemToken, string taskId, wsCallback callback)
        {
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterCancelSchedule/{id}/{pass}/{taskId}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            request.AddUrlSegment("pass", systemToken);
            request.AddUrlSegment("taskId", taskId);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("cancel schedule complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("cancel schedule error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Same shape as CancelSchedule, but the third segment is the timesheet id tsId instead of
		/// a task id.
		/// </summary>
		public static void CheckOutSchedule(string id, string systemToken, string tsId, wsCallback callback)
        {
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterCheckOutSchedule/{id}/{pass}/{tsId}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            request.AddUrlSegment("pass", systemToken);
			request.AddUrlSegment("tsId", tsId);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("checkout schedule complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("checkout schedule error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Posts the schedule object as indented JSON under the user id and token.
		/// </summary>
		public static void CheckInSchedule(string id, string systemToken, Object sche, wsCallback callback)
        {
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }
			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterCheckInSchedule/{id}/{pass}", Method.POST);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            request.AddUrlSegment("pass", systemToken);
			request.RequestFormat = DataFormat.Json;
			request.AddParameter("application/json", JsonConvert.SerializeObject(sche, Newtonsoft.Json.Formatting.Indented), ParameterType.RequestBody);
            // Serializes sche a second time only to write it to the console, so the log shows the
            // same text that was placed in the body.
            Console.WriteLine(JsonConvert.SerializeObject(sche, Newtonsoft.Json.Formatting.Indented));
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("Checking schedule complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("checking schedule error.");
                    callback(false, response.Content);
				}
			});
		}

        /// <summary>
        /// Returns the confirmed tasks for the id and token pair as raw text.
        /// </summary>
        public static void GetConfirmedTask(string id, string systemToken, wsCallback callback)
        {
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterGetConfirmedTaskById/{id}/{pass}", Method.GET);
			request.Timeout = timeout;
            request.AddUrlSegment("id", id);
			request.AddUrlSegment ("pass", systemToken);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get confirmed task complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("get confirm task error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Requests the availability list with only the user id. The path is sent exactly as
		/// spelled here, including RosterGetUserAvalabilityList.
		/// </summary>
		public static void GetAvailabilityData(string id, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterGetUserAvalabilityList/{id}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get avai list complete");
                    callback(true, response.Content);
				}
                else
				{
					System.Console.WriteLine("get avai list error ");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Posts a new availability entry. Like CheckInSchedule, it serializes the object once for
		/// the body and once more for the console.
		/// </summary>
		public static void AddNewAvailability(string id, string systemToken, Object avi, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterAddAvailability/{id}/{pass}", Method.POST);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            request.AddUrlSegment("pass", systemToken);
			request.RequestFormat = DataFormat.Json;
			request.AddParameter("application/json", JsonConvert.SerializeObject(avi, Newtonsoft.Json.Formatting.Indented), ParameterType.RequestBody);
            Console.WriteLine(JsonConvert.SerializeObject(avi, Newtonsoft.Json.Formatting.Indented));
			restClient.ExecuteAsync(request, (response) =>
			{
				if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("adding avi complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("adding avi error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Posts a changed task log to RosterUpdateTaskLog. Apart from the endpoint and log text,
		/// it is the same request as AddTaskLog, so both accept any serializable object.
		/// </summary>
		public static void UpdateTaskLog(string id, string systemToken, Object tasklog, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterUpdateTaskLog/{id}/{pass}", Method.POST);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            request.AddUrlSegment("pass", systemToken);
			request.RequestFormat = DataFormat.Json;
			request.AddParameter("application/json", JsonConvert.SerializeObject(tasklog, Newtonsoft.Json.Formatting.Indented), ParameterType.RequestBody);
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("updating tasklog complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("updating tasklog error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Posts a new task log to RosterAddTaskLog with the same body handling as UpdateTaskLog.
		/// </summary>
		public static void AddTaskLog(string id, string systemToken, Object tasklog, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterAddTaskLog/{id}/{pass}", Method.POST);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            request.AddUrlSegment("pass", systemToken);
			request.RequestFormat = DataFormat.Json;
			request.AddParameter("application/json", JsonConvert.SerializeObject(tasklog, Newtonsoft.Json.Formatting.Indented), ParameterType.RequestBody);
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("adding tasklog complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("adding tasklog error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Takes all task ids as one string in a single path segment, so the caller decides how
		/// several ids are joined. No token is sent with this request.
		/// </summary>
		public static void ConfirmTasks(string ids, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterConfirmTasks/{ids}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("ids", ids);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("confirmTask complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("confirmTask error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Posts a new task as indented JSON and echoes the same JSON to the console before
		/// sending.
		/// </summary>
		public static void AddTask(string id, string systemToken, Object task, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterAddTask/{id}/{pass}", Method.POST);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", id);
            request.AddUrlSegment("pass", systemToken);
			request.RequestFormat = DataFormat.Json;
			request.AddParameter("application/json", JsonConvert.SerializeObject(task, Newtonsoft.Json.Formatting.Indented), ParameterType.RequestBody);
            Console.WriteLine(JsonConvert.SerializeObject(task, Newtonsoft.Json.Formatting.Indented));
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("adding task complete");
                    callback(true, response.Content);
				}
				else
				{
					System.Console.WriteLine("adding task error.");
                    callback(false, response.Content);
				}
			});
		}

		/// <summary>
		/// Unlike the other posting methods, this one adds the body with AddBody. RestSharp's own
		/// serializer, not JsonConvert, turns the comment into text, so property names and value
		/// formats can differ from those of the JsonConvert-based calls.
		/// </summary>
		public static void AddComment(string id, string systemToken, Object comment, wsCallback callback)
			{
				if (!isInternetAvailable ()) {
                    callback(false, null);
					return;
				}

				var restClient = new RestClient(web_url);
				var request = new RestRequest("/RosterAddTaskComment/{id}/{pass}", Method.POST);
				request.Timeout = timeout;
				request.AddUrlSegment ("id", id);
                request.AddUrlSegment("pass", systemToken);
				request.RequestFormat = DataFormat.Json;
				// AddBody serializes according to the RequestFormat in force when it is called.
				// The Json format set on the line above must stay before this call.
				request.AddBody(comment);
				restClient.ExecuteAsync(request, (response) =>
				{
                    if (response.ResponseStatus == ResponseStatus.Completed)
					{
						System.Console.WriteLine("adding comment complete");
                        callback(true, response.Content);
					}
					else
					{
						System.Console.WriteLine("adding comment error.");
                        callback(false, response.Content);
					}
				});
			}

			/// <summary>
			/// Fetches the comments for one task by its id. No user id or token is sent.
			/// </summary>
			public static void GetComments(string taskId, wsCallback callback)
			{
				if (!isInternetAvailable ()) {
                    callback(false, null);
					return;
				}

				var restClient = new RestClient(web_url);
				var request = new RestRequest("/RosterGetTaskCommentsById/{taskId}", Method.GET);
				request.Timeout = timeout;
				request.AddUrlSegment ("taskId", taskId);
				request.RequestFormat = DataFormat.Json;
				restClient.ExecuteAsync(request, (response) =>
				{
                    if (response.ResponseStatus == ResponseStatus.Completed)
					{
						System.Console.WriteLine("get comments complete");
                        callback(true, response.Content);
					}
                    else
					{
						System.Console.WriteLine("get comments error ");
                        callback(false, response.Content);
					}
				});


			}

		/// <summary>
		/// The service base URL for the server address the user typed.
		/// </summary>
		public static string ServiceUrl(string server)
		{
			if (server.ToLower().Contains("http://") || server.ToLower().Contains("https://"))
			{
				return server + "/services/svc/RosterApp.svc";
			}
			else
			{
				return "https://" + server + "/services/svc/RosterApp.svc";
			}
		}

		/// <summary>
		/// Logs in against the server the user entered, built through ServiceUrl, so it does not
		/// depend on MainApplication.serverAddr. The password goes through Other.Other_ before
		/// sending, while the username, device model and registrationId are sent unchanged.
		/// </summary>
		public static void loginRequest(string server, string userName, string pwd, string registrationId, wsCallback callback)
		{
			if (!isInternetAvailable ()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(ServiceUrl(server));
			var request = new RestRequest("/rosterLogin", Method.POST);
			request.Timeout = timeout;
			// RestSystemUser is filled only to be copied field by field into the anonymous object
			// below. The JSON body therefore has exactly these four properties, whatever else
			// RestSystemUser declares.
			RestSystemUser sysU = new RestSystemUser()
			{
				password = Other.Other_(pwd),
				username = userName,
				devName = Android.OS.Build.Model,
				devToken = registrationId

			};
            // Must be set before AddBody, which serializes according to the current RequestFormat.
            request.RequestFormat = RestSharp.DataFormat.Json;
			request.AddBody(new 
				{
				password = sysU.password, 
				username = sysU.username,
				devName = sysU.devName,
				devToken = sysU.devToken
			});
			restClient.ExecuteAsync(request, (response) =>
			{
				if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("login complete");
                    callback(true, response.Content);
				}else
                {
                    System.Console.WriteLine("login error.");
                    callback(false, response.Content);
                }
			});
         
		}

        /// <summary>
        /// Fetches the logs of one task. taskId fills the {id} placeholder, so this id refers to
        /// the task, not to the user.
        /// </summary>
        public static void getTaskLogList(string taskId, wsCallback callback)
        {
            if (!isInternetAvailable())
            {
                callback(false, null);
                return;
            }

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterGetTaskLogList/{id}", Method.GET);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", taskId);
			request.RequestFormat = DataFormat.Json;
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get taskLogList complete");
                    callback(true, response.Content);
				}
                else
				{
					System.Console.WriteLine("get taskLogList error ");
                    callback(false, response.Content);
				}
			});
        }

        /// <summary>
        /// Uses PUT and sends a body alongside the user id and token in the path. The callback
        /// receives the user details as raw text.
        /// </summary>
        public static void userDetailRequest(string userId, string systemAccessToken, string registrationId, wsCallback callback)
		{
			if (!isInternetAvailable()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterGetUserDetails/{id}/{pass}", Method.PUT);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", userId);
            request.AddUrlSegment("pass", systemAccessToken);
			request.RequestFormat = DataFormat.Json;
			// This anonymous object is serialized by RestSharp into JSON with the properties
			// device and registrationId.
			request.AddBody(new
				{
					device=Android.OS.Build.Model,
					registrationId=registrationId
				});
			restClient.ExecuteAsync(request, (response) =>
			{
                if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("get user complete");
                    callback(true, response.Content);
				}
                else
				{
					System.Console.WriteLine("get user error ");
                    callback(false, response.Content);
				}
			});
		}

        /// <summary>
        /// Sends the full profile. systemAccessToken appears both in the path as {pass} and in the
        /// body as accessToken, and deviceToken is sent as devToken. The password from sysU goes
        /// through Other.Other_, as loginRequest does with the typed password. A null sysU throws
        /// while this object is built.
        /// </summary>
        public static void userDetailUpdate(RestSystemUser sysU, string userId, string systemAccessToken, string deviceToken, wsCallback callback)
		{
			if (!isInternetAvailable()) {
                callback(false, null);
				return;
			}

			var restClient = new RestClient(web_url);
			var request = new RestRequest("/RosterUpdateUserDetails/{id}/{pass}", Method.POST);
			request.Timeout = timeout;
			request.AddUrlSegment ("id", userId);
            request.AddUrlSegment("pass", systemAccessToken);
			request.RequestFormat = DataFormat.Json;
			// The property names of this anonymous object become the JSON keys, so renaming one
			// changes what the server receives.
			var data = new {
				accessToken = systemAccessToken,
				password = Other.Other_(sysU.password), 
				username = sysU.username,
				devName = Android.OS.Build.Model,
				devToken = deviceToken,
				email = sysU.email,
				fname = sysU.fname,
				lname = sysU.lname,
				postcode = sysU.postcode,
				mobile = sysU.mobile
			};
			// Serialized with JsonConvert, not AddBody, so the body text is fixed here and
			// RequestFormat does not affect it.
			request.AddParameter("application/json", JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.Indented), ParameterType.RequestBody);
			restClient.ExecuteAsync(request, (response) =>
			{
				if (response.ResponseStatus == ResponseStatus.Completed)
				{
					System.Console.WriteLine("updateDetail complete");
                    callback(true, response.Content);
				}
                else
				{
					System.Console.WriteLine("updateDetail error ");
                    callback(false, response.Content);
				}
			});
		}

	}
}
