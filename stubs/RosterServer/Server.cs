// Stand-in for the roster web service the app talks to (/services/svc/RosterApp.svc): in-memory data behind HttpListener.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RosterServer
{
	public class User
	{
		public int Id, AllowedHoursPerWeek;
		public string Username, Password, AccessToken, Email, FirstName, LastName, Postcode, Mobile, DevName, DevToken, Device, RegistrationId;
		public bool IsTimesheetEnabled, IsProjectEnabled;
	}

	public class Company { public int CompanyId; public string CompanyName; }

	public class Project { public int ProjectId, Status, Priority; public string ProjectName; }

	public class Task { public int TaskId, ProjectId, UserId, CreatorId, Status, Priority; public string Title, Description; public DateTime StartDate, EndDate; }

	public class CheckIn { public int Id, UserId, TaskId; public DateTime Start; public DateTime? End; }

	public class Comment { public int TaskId, UserId; public DateTime Time; public string Commenter, Title, Content; }

	public class TaskLog { public int TaskLogId, TaskId, UserId, Completion; public string Name, Description; public DateTime StartTime, EndTime; }

	public class Availability { public int UserId; public DateTime From, To; public string Description; }

	public class Timesheet { public int TimesheetId, UserId, CompanyId, TaskId; public string CompanyName, TaskName, Desc; public bool IsOnsite; public DateTime StartTime, EndTime; }

	/// <summary>
	/// Reads the seed's dates ("days-from-today HH:mm", e.g. "-3 09:00") and writes answer dates in the WCF form.
	/// </summary>
	class Dates : JsonConverter
	{
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public override bool CanConvert(Type t) { return t == typeof(DateTime) || t == typeof(DateTime?); }

		public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
		{
			if (r.Value == null)
				return null;
			var p = ((string)r.Value).Split(' ');
			return DateTime.Today.AddDays(int.Parse(p[0])).Add(TimeSpan.Parse(p[1]));
		}

		public override void WriteJson(JsonWriter w, object v, JsonSerializer s)
		{
			// The UTC milliseconds are always written with a +0000 suffix. WCF's
			// DataContractJsonSerializer writes a UTC time with no suffix and a local or
			// unspecified time with the machine's own offset, and it uses UTC milliseconds in
			// every case.
			w.WriteRawValue("\"\\/Date(" + (long)(((DateTime)v).ToUniversalTime() - Epoch).TotalMilliseconds + "+0000)\\/\"");
		}
	}

	public class Server
	{
		public List<User> Users = new List<User>();
		public List<Company> Companies = new List<Company>();
		public List<Project> Projects = new List<Project>();
		public List<Task> Tasks = new List<Task>();
		public List<CheckIn> CheckIns = new List<CheckIn>();
		public List<Comment> Comments = new List<Comment>();
		public List<TaskLog> TaskLogs = new List<TaskLog>();
		public List<Availability> Availabilities = new List<Availability>();
		public List<Timesheet> Timesheets = new List<Timesheet>();

		class Route { public string Verb; public int Args; public bool Auth; public Func<User, string[], JObject, object> Run; }

		const string Base = "/services/svc/RosterApp.svc/";
		static readonly JsonSerializerSettings Json = new JsonSerializerSettings { Converters = { new Dates() } };
		readonly Dictionary<string, Route> routes = new Dictionary<string, Route>(StringComparer.OrdinalIgnoreCase);
		HttpListener listener;

		public Server(string seedFile)
		{
			JsonConvert.PopulateObject(File.ReadAllText(seedFile), this, Json);

			R("rosterLogin", "POST", 0, false, (u, a, b) =>
			{
				var v = Users.Find(x => x.Username == (string)b["username"] && x.Password == (string)b["password"]);
				if (v == null)
					return null;
				v.DevName = (string)b["devName"];
				v.DevToken = (string)b["devToken"];
				return new { id = v.Id, email = v.Email, accessToken = v.AccessToken, isTimesheetEnabled = v.IsTimesheetEnabled, isProjectEnabled = v.IsProjectEnabled };
			});
			R("RosterCheckUserPermission", "POST", 2, true, (u, a, b) => new { isTimesheetEnabled = u.IsTimesheetEnabled, isProjectEnabled = u.IsProjectEnabled });
			R("RosterGetUnConfirmedTaskList", "GET", 1, false, (u, a, b) => TaskRows(UserTasks(int.Parse(a[0])).Where(t => t.Status == 1 || t.Status == 2)));
			R("RosterConfirmTasks", "GET", 1, false, (u, a, b) =>
			{
				var ts = a[0].Split(',').Select(s => Tasks.Find(t => t.TaskId == int.Parse(s))).ToList();
				if (ts.Any(t => t == null || (t.Status != 1 && t.Status != 2)))
					return false;
				ts.ForEach(t => t.Status = 3);
				return true;
			});
			R("RosterGetConfirmedTaskById", "GET", 2, true, (u, a, b) => UserTasks(u.Id).Where(t => t.Status == 3 || t.Status == 4)
				.Select(t => new { t.TaskId, TaskName = Name(t), t.Status, t.Priority, t.StartDate, t.EndDate, Description = t.Description ?? "" }).ToList());
			R("RosterCheckInSchedule", "POST", 2, true, (u, a, b) =>
			{
				var t = UserTasks(u.Id).FirstOrDefault(x => x.TaskId == (int)b["scId"] && x.Status == 3);
				if (t == null)
					return 0;
				t.Status = 4;
				var c = new CheckIn { Id = Next(CheckIns, x => x.Id), UserId = u.Id, TaskId = t.TaskId, Start = D(b["st"]) };
				CheckIns.Add(c);
				return c.Id;
			});
			R("RosterCheckOutSchedule", "GET", 3, true, (u, a, b) =>
			{
				var c = Open(u, a[2]);
				if (c == null)
					return false;
				c.End = DateTime.Now;
				Tasks.Find(t => t.TaskId == c.TaskId).Status = 7;
				return true;
			});
			R("RosterCancelSchedule", "GET", 3, true, (u, a, b) =>
			{
				var t = UserTasks(u.Id).FirstOrDefault(x => x.TaskId == int.Parse(a[2]) && (x.Status == 3 || x.Status == 4));
				if (t == null)
					return false;
				t.Status = 11;
				CheckIns.Remove(Open(u, a[2]));
				return true;
			});
			R("RosterGetWorkingStatisticById", "GET", 2, true, (u, a, b) =>
			{
				var end = DateTime.Today.AddDays(1);
				var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
				Func<int, int> week = k => Hours(u, end.AddDays(-7 * k - 7), end.AddDays(-7 * k));
				return new
				{
					HoursThisMonth = Hours(u, month, month.AddMonths(1)),
					HoursThisWeek = week(0),
					AllowedHoursPerWeek = u.AllowedHoursPerWeek,
					Weeks = Enumerable.Range(0, 4).Select(i => new { Label = end.AddDays(7 * i - 28).ToString("dd/MM", CultureInfo.InvariantCulture), LastMonth = week(7 - i), ThisMonth = week(3 - i) }).ToList()
				};
			});
			R("RosterGetUserProjectList", "GET", 1, false, (u, a, b) => Projects.Where(p => UserTasks(int.Parse(a[0])).Any(t => t.ProjectId == p.ProjectId)).Select(p =>
			{
				var ts = Tasks.Where(t => t.ProjectId == p.ProjectId).ToList();
				return new { p.ProjectId, p.ProjectName, p.Status, p.Priority, Completion = ts.Count == 0 ? 0 : ts.Sum(t => Completion(t)) / ts.Count };
			}).ToList());
			R("RosterGetUserTaskList", "GET", 2, false, (u, a, b) => TaskRows(UserTasks(int.Parse(a[0])).Where(t => a[1] == "0" || t.ProjectId == int.Parse(a[1]))));
			R("RosterAddTask", "POST", 2, true, (u, a, b) =>
			{
				int p = (int)b["projectId"];
				if (p != 0 && !Projects.Any(x => x.ProjectId == p))
					return false;
				Tasks.Add(new Task
				{
					TaskId = Next(Tasks, t => t.TaskId), ProjectId = p, UserId = (int)b["attendeeId"], CreatorId = u.Id, Status = (int)b["status"], Priority = (int)b["priority"],
					Title = (string)b["taskLogName"], Description = (string)b["description"], StartDate = D(b["dateFrom"]), EndDate = D(b["dateTo"])
				});
				return true;
			});
			R("RosterGetTaskCommentsById", "GET", 1, false, (u, a, b) => Comments.Where(c => c.TaskId == int.Parse(a[0])).OrderByDescending(c => c.Time)
				.Select(c => new { time = c.Time, commenter = c.Commenter, title = c.Title, content = c.Content }).ToList());
			R("RosterAddTaskComment", "POST", 2, true, (u, a, b) =>
			{
				int t = (int)b["taskId"];
				var s = (string)b["content"];
				if (string.IsNullOrEmpty(s) || !Tasks.Any(x => x.TaskId == t))
					return false;
				Comments.Add(new Comment { TaskId = t, UserId = u.Id, Time = DateTime.Now, Commenter = u.FirstName, Title = "", Content = s });
				return true;
			});
			R("RosterGetTaskLogList", "GET", 1, false, (u, a, b) => TaskLogs.Where(l => l.TaskId == int.Parse(a[0]))
				.Select(l => new { l.TaskLogId, TaskName = l.Name, TaskDescription = l.Description, l.StartTime, l.EndTime, l.Completion }).ToList());
			R("RosterAddTaskLog", "POST", 2, true, (u, a, b) =>
			{
				int t = (int)b["projectTaskId"];
				if (!Tasks.Any(x => x.TaskId == t))
					return false;
				TaskLogs.Add(Fill(new TaskLog { TaskLogId = Next(TaskLogs, l => l.TaskLogId), TaskId = t, UserId = u.Id }, b));
				return true;
			});
			R("RosterUpdateTaskLog", "POST", 2, true, (u, a, b) =>
			{
				var l = TaskLogs.Find(x => x.TaskLogId == (int)b["taskLogId"]);
				return l != null && Fill(l, b) != null;
			});
			R("RosterGetUserAvalabilityList", "GET", 1, false, (u, a, b) => Availabilities.Where(v => v.UserId == int.Parse(a[0]))
				.Select(v => new { AvailabilityFrom = v.From, AvailabilityTo = v.To, v.Description }).ToList());
			R("RosterAddAvailability", "POST", 2, true, (u, a, b) =>
			{
				DateTime f = D(b["f"]), t = D(b["t"]);
				if (t <= f)
					return false;
				Availabilities.Add(new Availability { UserId = u.Id, From = f, To = t, Description = (string)b["cm"] });
				return true;
			});
			R("RosterGetUserDetails", "PUT", 2, true, (u, a, b) =>
			{
				u.Device = (string)b["device"];
				u.RegistrationId = (string)b["registrationId"];
				return new { fname = u.FirstName, lname = u.LastName, email = u.Email, username = u.Username, password = u.Password, postcode = u.Postcode, MobileNumber = u.Mobile };
			});
			R("RosterUpdateUserDetails", "POST", 2, true, (u, a, b) =>
			{
				u.Password = (string)b["password"];
				u.Username = (string)b["username"];
				u.DevName = (string)b["devName"];
				u.DevToken = (string)b["devToken"];
				u.Email = (string)b["email"];
				u.FirstName = (string)b["fname"];
				u.LastName = (string)b["lname"];
				u.Postcode = (string)b["postcode"];
				u.Mobile = (string)b["mobile"];
				return true;
			});
			R("RosterGetAllCompanies", "GET", 0, false, (u, a, b) => Companies.Select(c => new { companyId = c.CompanyId, companyName = c.CompanyName }).ToList());
			R("RosterGetTimeSheetsForUser", "GET", 1, false, (u, a, b) => Timesheets.Where(t => t.UserId == int.Parse(a[0])).Select(t => new
			{
				timesheetId = t.TimesheetId, companyId = t.CompanyId, companyName = t.CompanyName, taskName = t.TaskName, desc = t.Desc,
				taskId = t.TaskId, isOnsite = t.IsOnsite, startTime = t.StartTime, endTime = t.EndTime
			}).ToList());
			R("RosterCheckInWithTimesheet", "POST", 2, true, (u, a, b) => Sheet(b, new Timesheet { TimesheetId = Next(Timesheets, t => t.TimesheetId), UserId = u.Id }, true));
			R("RosterUpdateCheckInWithTimesheet", "POST", 2, true, (u, a, b) => Sheet(b, Timesheets.Find(t => t.UserId == u.Id && t.TimesheetId == (int)b["timesheetId"]), false));
		}

		void R(string name, string verb, int args, bool auth, Func<User, string[], JObject, object> run)
		{
			routes[name] = new Route { Verb = verb, Args = args, Auth = auth, Run = run };
		}

		/// <summary>
		/// Request body dates come as JsonConvert or RestSharp write them; the service works in local time.
		/// </summary>
		static DateTime D(JToken t)
		{
			var d = t.Type == JTokenType.Date ? (DateTime)t : DateTime.Parse((string)t, CultureInfo.InvariantCulture);
			return d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d;
		}

		static int Next<T>(List<T> list, Func<T, int> id)
		{
			return list.Select(id).DefaultIfEmpty().Max() + 1;
		}

		IEnumerable<Task> UserTasks(int id)
		{
			return Tasks.Where(t => t.UserId == id);
		}

		string Name(Task t)
		{
			var c = Users.Find(x => x.Id == t.CreatorId);
			return t.Title + "," + (c == null ? "" : c.FirstName);
		}

		public int Completion(Task t)
		{
			return Math.Min(100, TaskLogs.Where(l => l.TaskId == t.TaskId).Sum(l => l.Completion));
		}

		object TaskRows(IEnumerable<Task> ts)
		{
			return ts.Select(t => new { t.TaskId, TaskName = Name(t), t.Status, t.Priority, Completion = Completion(t), t.StartDate, t.EndDate }).ToList();
		}

		CheckIn Open(User u, string taskId)
		{
			return CheckIns.Find(c => c.UserId == u.Id && c.TaskId == int.Parse(taskId) && c.End == null);
		}

		/// <summary>
		/// Whole hours of the user's finished check-ins that start in [from, to).
		/// </summary>
		int Hours(User u, DateTime from, DateTime to)
		{
			return (int)CheckIns.Where(c => c.UserId == u.Id && c.End != null && c.Start >= from && c.Start < to).Sum(c => (c.End.Value - c.Start).TotalHours);
		}

		TaskLog Fill(TaskLog l, JObject b)
		{
			l.Name = (string)b["taskLogName"];
			l.Description = (string)b["description"];
			l.StartTime = D(b["dateFrom"]);
			l.EndTime = D(b["dateTo"]);
			l.Completion = (int)b["completion"];
			return l;
		}

		bool Sheet(JObject b, Timesheet t, bool add)
		{
			var c = Companies.Find(x => x.CompanyId == (int)b["companyId"]);
			if (t == null || c == null)
				return false;
			t.CompanyId = c.CompanyId;
			t.CompanyName = c.CompanyName;
			t.TaskName = (string)b["taskName"];
			t.Desc = (string)b["desc"];
			t.TaskId = (int)b["taskId"];
			t.IsOnsite = (bool)b["isOnsite"];
			t.StartTime = D(b["startTime"]);
			t.EndTime = D(b["endTime"]);
			if (add)
				Timesheets.Add(t);
			return true;
		}

		public void Start(int port)
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					HttpListenerContext c;
					try { c = listener.GetContext(); }
					catch { return; }
					Handle(c);
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		void Handle(HttpListenerContext c)
		{
			int code = 200;
			string body;
			try
			{
				var path = c.Request.RawUrl.Split('?')[0];
				var seg = path.StartsWith(Base) ? path.Substring(Base.Length).Split('/').Select(Uri.UnescapeDataString).ToArray() : new string[0];
				Route r;
				if (seg.Length == 0 || !routes.TryGetValue(seg[0], out r) || r.Verb != c.Request.HttpMethod || r.Args != seg.Length - 1)
				{
					code = 404;
					body = "Request Error: the endpoint was not found.";
				}
				else
				{
					var a = seg.Skip(1).ToArray();
					var u = r.Auth ? Users.Find(x => x.Id.ToString() == a[0] && x.AccessToken == a[1]) : null;
					if (r.Auth && u == null)
					{
						code = 401;
						body = "";
					}
					else
					{
						var text = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
						var result = r.Run(u, a, string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text));
						body = result == null ? "" : JsonConvert.SerializeObject(result, Json);
					}
				}
			}
			catch (Exception e)
			{
				code = 400;
				body = "Request Error: " + e.Message;
			}
			var bytes = Encoding.UTF8.GetBytes(body);
			try
			{
				// Mono hands over requests it already refused (411) and clients may hang up: such a context is dropped.
				c.Response.StatusCode = code;
				c.Response.ContentType = "application/json; charset=utf-8";
				c.Response.ContentLength64 = bytes.Length;
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			}
			catch (Exception) { }
		}
	}
}
