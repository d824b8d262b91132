/*
 * Times named spans in milliseconds and draws them on screen in debug builds. StartMeasurement
 * creates a record keyed by name; LapMeasurement and StopMeasurement stamp times on it and mark
 * the cached text dirty, and OnGUI rebuilds that text only when it is dirty, then draws one label
 * per record. A record appears only after a lap or stop, because until then its end time stays
 * below its start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

using UnityEngine.SceneManagement;




namespace Minerel.Manager
{
	/// <summary>
	/// 時間計測に利用しています
	/// 
	/// *デバック用途以外では利用しないで下さい
	/// </summary>
	public class MeasurementManager : PersistentSingleton<MeasurementManager>
	{
	
	    public bool ShowMeasurement { get; set; }

		/// <summary>
		/// Reusing a name replaces the earlier record and drops its laps. End is left at 0, so the
		/// record stays hidden until a lap or stop sets it.
		/// </summary>
		public void StartMeasurement(string name, string comment = null)
	    {
	        Record record = new Record();
	        record.name = name;
	        record.comment = comment;
	        // realtimeSinceStartup is in seconds, so multiplying by 1000 gives milliseconds: 2.5 s
	        // becomes 2500.
	        record.start = Time.realtimeSinceStartup * 1000;

	        records[name] = record;
	    }

	    public void LapMeasurement(string name, string lapName)
	    {
	        Record record;
	        if (records.TryGetValue(name, out record) == false)
	        {
	            return;
	        }

	        // Record is a class, so backRecord is the same object; setting its end makes the shown
	        // total run up to this lap.
	        Record backRecord = record;

	        var time = Time.realtimeSinceStartup * 1000;
	        // A lap name that is used again overwrites its earlier time.
	        record.Laps[lapName] = time;
	        backRecord.end = time;
	       
	        isDirty = true;
	    }

	    public void StopMeasurement(string name)
	    {
	        Record record;
	        if (records.TryGetValue(name, out record) == false)
	        {
	            return;
	        }

	        record.end = Time.realtimeSinceStartup * 1000;

	        isDirty = true;
	    }

	    public void Clear(string name)
	    {
	        records.Remove(name);
	    }

	    public void ClearAll()
	    {
	        records.Clear();
	    }



	    private const float BoxX = 5f;
	    private const float BoxY = 5f;

	    private const float TextW = 700f;
	    private const float TextH = 20f;
	    private const float IndentX = 5f;

	    private class Record
	    {
	        public string name;
	        public string comment;
	        public float start;
	        public float end;
	        public Dictionary<string, float> laps;

	        public Dictionary<string, float> Laps
	        {
	            get
	            {
	                if (laps == null)
	                {
	                    laps = new Dictionary<string,float>();
	                }
	                return laps;
	            }
	        }

	        public override string ToString()
	        {
	            string comment = this.comment;
	            if (string.IsNullOrEmpty(comment) == false)
	            {
	                comment = " (" + comment + ")";
	            }
	            else
	            {
	                comment = string.Empty;
	            }

	            string laps = GetLapsString();
	            if (string.IsNullOrEmpty(laps) == false)
	            {
	                laps = " (" + laps + ")";
	            }
	            else
	            {
	                laps = string.Empty;
	            }
	            
	            // Start 1000, end 1250, comment "boot", no laps: "Load (boot) total: 250 msec" for
	            // a record named Load.
	            return string.Format("{0}{1} total: {2:0} msec{3}", name, comment, end - start, laps);
	        }

	        public string GetLapsString()
	        {
	            if (laps == null || laps.Count == 0)
	            {
	                return null;
	            }

	            // Each lap is shown as the time since the previous lap, the first measured from
	            // start, in the dictionary's enumeration order: start 1000 with laps A=1100 and
	            // B=1300 gives "A: 100 msec, B: 200 msec".
	            float beforeRap = start;
	            var lapStrings = laps
	                .Select(lapPair => CreateLapString(lapPair, ref beforeRap))
	                .ToArray();

	            return string.Join(", ", lapStrings);
	        }

	        private static string CreateLapString(KeyValuePair<string, float> lapPair, ref float beforeRap)
	        {
	            string lapString = string.Format("{0}: {1:0} msec", lapPair.Key, lapPair.Value - beforeRap);
	            beforeRap = lapPair.Value;
	            return lapString;
	        }
	    }

	    private Dictionary<string, Record> records = new Dictionary<string, Record>();
	    private List<string> recordStrings = new List<string>();
	    private bool isDirty = true;



		private void Awake()
		{
			base.Awake();

			ShowMeasurement = true;
		}


	    /// <summary>
	    /// Draws nothing outside debug builds or when ShowMeasurement is false; Awake turns it on.
	    /// </summary>
	    private void OnGUI()
	    {
	        if (Debug.isDebugBuild == false)
	        {
	            return;
	        }
	        if( ShowMeasurement == false)
	        {
	            return;
	        }

	        if (isDirty)
	        {
	            UpdateRecordStrings();
	            isDirty = false;
	        }
	        if (recordStrings.Count == 0)
	        {
	            return;
	        }

	        // One background box sized to all the lines: three lines give a 700 by 60 box at (5,
	        // 5), with each label 20 units below the one before.
	        UnityEngine.GUI.Box(new Rect(BoxX, BoxY, TextW, TextH * recordStrings.Count), string.Empty);
	        for (int i = 0, count = recordStrings.Count; i < count; i++)
	        {
	            UnityEngine.GUI.Label(new Rect(BoxX + IndentX, BoxY + TextH * i, TextW, TextH), recordStrings[i]);
	        }
	    }

	    private void UpdateRecordStrings()
	    {
	        recordStrings.Clear();

	        foreach (var pair in records)
	        {
	            var record = pair.Value;

	            // Skips records that were started but never lapped or stopped, whose end is still
	            // 0.
	            if (record.end < record.start)
	            {
	                continue;
	            }

	            recordStrings.Add(record.ToString());
	        }
	    }

	}
}
