/*
 * Status record stored in the Parse class "Status", combining saved counters with an in-memory
 * time window. A new instance sets TimeEnd one hour after TimeNow. IsLocked reports a lock while
 * Working is set or while the end time has passed.
 */
using System;
using Newtonsoft.Json;
using Parse;

namespace Allemex.Minifootball.Model
{

    [JsonObject(MemberSerialization.OptIn),
	ParseClassName("Status")]
    public class Status : ParseObject
    {
        DateTime timeNow;
        DateTime timeEnd = DateTime.UtcNow;

        public Status()
        {   
            TimeNow = DateTime.UtcNow;
            TimeEnd = new DateTime(TimeSpan.TicksPerHour + TimeNow.Ticks); //one hour lock after Run
        }

        [JsonProperty,ParseFieldName("Working")]
		public bool Working { 
			get{ 
                return GetProperty<bool>("Working");
			} 
            set{
				SetProperty<bool>(value, "Working");
			}
		}

		[JsonProperty,ParseFieldName("Run")]
		public int Run 		
		{ 
			get{ 
                return GetProperty<int>("Run");
			} 
			set{
				SetProperty<int>(value, "Run");
			}
		}

		[JsonProperty,ParseFieldName("Leagues")]
        public int Leagues {
			get{ 
                return GetProperty<int>("Leagues");
			} 
			set{
				SetProperty<int>(value, "Leagues");
			}
		}

		[JsonProperty,ParseFieldName("MatchOfTheWeekVersion")]
		public int MatchOfTheWeekVersion {
			get{ 
                return GetProperty<int>("MatchOfTheWeekVersion");
			} 
			set{
				SetProperty<int>(value, "MatchOfTheWeekVersion");
			}
		}

        public DateTime TimeNow
        {
            get { return timeNow; }
            set { timeNow = value; }
        }

        public DateTime TimeEnd
        {
            get { return timeEnd; }
            // Keeps only the time of day from the value and puts it on TimeNow's date. If that
            // lands more than 10 minutes (6,000,000,000 ticks) before TimeNow, it moves to the
            // next day. Example: TimeNow 23:30 and a value of 00:30 the next day become 00:30
            // today, 23 hours early, so a day is added back. TimeNow must be set before this
            // setter runs.
            set
            {
                timeEnd = value;

                timeEnd = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, timeEnd.Hour, timeEnd.Minute, timeEnd.Second);

                if (LeftTime.Ticks < -6000000000)
                {
                    timeEnd = timeEnd.AddDays(1);
                }
            }
        }
        public TimeSpan LeftTime { get { return TimeEnd.Subtract(TimeNow); } }

        public bool IsLocked
        {
            get { return (Working || LeftTime.Ticks < 0); }
        }
    }
}
