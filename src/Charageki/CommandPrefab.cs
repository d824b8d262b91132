/*
 * Lets scripts run by ScriptVM create, remove, show and restyle scene objects built from prefabs.
 * Start registers seven commands. Each handler first runs Parse, which resets every field to its
 * default and then fills fields from key=value arguments, so the fields are shared state that
 * lasts only from one command to the next. Execute instantiates or destroys a prefab. The other
 * Execute methods find an existing object by name and then toggle it, switch its time-of-day look,
 * or fade it through a CharagekiBgTimeslot component. Each of these methods holds the
 * CharagekiManager lock while it works.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

using Minerel.Manager;

namespace Minerel.Charageki
{
	/// <summary>
	/// Argument values live in instance fields rather than in parameters, so a handler's Parse must
	/// run before its Execute method, as every registered delegate does.
	/// </summary>
	public class CommandPrefab : MonoBehaviour
	{
		/// <summary>
		/// Used as the name of a created instance and as the name looked up by every command that
		/// works on an existing object; the name key and the target key both set it.
		/// </summary>
		private string prefabName = string.Empty;
		/// <summary>
		/// The CharagekiManager base path joined to the formatted file argument, used for the
		/// Resources load; file keeps only the formatted argument, which is the key for external
		/// data.
		/// </summary>
		private string fileFull = string.Empty;
		private string file = string.Empty;
		private float x = 0.0f;
		private float y = 0.0f;
		private float z = 0.0f;
		private float rx = 0.0f;
		private float ry = 0.0f;
		private	float rz = 0.0f;
		private	float sx = 1.0f;
		private	float sy = 1.0f;
		private	float sz = 0.0f;
		/// <summary>
		/// Passed to every fade call; stays 0.05 when no fadeRatio key is given.
		/// </summary>
		private float fadeRatio = 0.05f;
		/// <summary>
		/// Unknown means no time of day was given: Execute then leaves the look alone, and the fade
		/// and time-change handlers fall through their switches without calling anything.
		/// </summary>
		private CommonDef.BackgroundTimeSlot backgroundTime = CommonDef.BackgroundTimeSlot.Unknown;
		private bool visible = true;
		/// <summary>
		/// Mob children are only touched for values above zero, so both the default -1 and an
		/// explicit 0 skip that step.
		/// </summary>
		private int mobNo = -1;
		/// <summary>
		/// Set by any transform key or by fadeRatio; Execute overwrites the instance transform only
		/// when this is true.
		/// </summary>
		private bool withParameter = false;

		/// <summary>
		/// Key-to-case table, built on the first parse and shared by all instances; name and target
		/// both map to case 0.
		/// </summary>
		private static Dictionary<string,int> ats = null;
		
		private void Start()
		{
			Register (ScriptVM.GetInstance());
		}

		/// <summary>
		/// Each command name maps to a delegate that parses into this component's fields and then
		/// runs one method; prefab and prefabOff share Execute, where true creates and false
		/// destroys.
		/// </summary>
		public void Register(ScriptVM vm)
		{
			vm.AddCommand("prefab", delegate(string[] args, Program prog)
			{
				this.withParameter = false;

				this.Parse (args);
				Execute(true,prog);
			});
			
			vm.AddCommand("prefabShow", delegate(string[] args, Program prog)
			{
				this.withParameter = false;

				this.Parse (args);
				ExecuteShow (prog);
			});

			vm.AddCommand("bgSetFadeIn", delegate(string[] args, Program prog)
			{
				this.withParameter = false;

				this.Parse (args);
				ExecuteFadeIn (prog);
			});

			vm.AddCommand("bgSetFadeOut", delegate(string[] args, Program prog)
			{
				this.withParameter = false;

				this.Parse (args);
				ExecuteFadeOut (prog);
			});

			vm.AddCommand("prefabOff", delegate(string[] args, Program prog)
			{
				this.Parse (args);
				Execute(false,prog);
			});

			vm.AddCommand("changeBgTime", delegate(string[] args, Program prog)
			{
				this.Parse (args);
				ExecuteChangeBgTime ();
			});

			vm.AddCommand("mob", delegate(string[] args, Program prog)
			{
				this.Parse (args);
				ExecuteMob ();
            });
		}

		private void ResetParam()
		{
			this.prefabName = string.Empty;
			this.fileFull = string.Empty;
			this.file = string.Empty;
			
			this.x = 0.0f;
			this.y = 0.0f;
			this.z = 0.0f;
			
			this.rx = 0.0f;
			this.ry = 0.0f;
			this.rz = 0.0f;
			
			this.sx = 1.0f;
			this.sy = 1.0f;
			this.sz = 0.0f;

			this.fadeRatio = 0.05f;

			this.backgroundTime = CommonDef.BackgroundTimeSlot.Unknown;
			this.visible = true;

			this.mobNo = -1;

			this.withParameter = false;
		}

		private void Parse(string[] args)
		{
			this.ResetParam();

			// An argument is used only if it splits into exactly two parts on '=', so bare words
			// and values containing '=' are skipped; unknown keys are ignored, and a repeated key
			// keeps its last value.
			for(int i = 0 ; i < args.Length ; ++i)
			{
				var items = args[i].Split ('=');
				
				if (items.Length != 2) {
					continue;
				}

				var key = items[0];

				if (ats == null) {
					ats = new Dictionary<string,int> {
						{ "name", 0 },
						{ "target", 0 },
						
						{ "file", 1 },
						
						{ "x", 2 },
						{ "y", 3 },
						{ "z", 4 },
						
						{ "rx", 5 },
						{ "ry", 6 },
						{ "rz", 7 },
						
						{ "sx", 8 },
						{ "sy", 9 },
						{ "sz", 10 },

						{ "fadeRatio", 11 },

						{ "backgroundTime", 12 },
						{ "visible", 13 },
						
						{ "mobNo", 14 },				 	
					 };
				}

				int ix= -1;
				if(ats.TryGetValue(key, out ix)){
					switch(ix){
					// prefabname
					case 0:
						this.prefabName = TextFormater.FormatPath(items[1]);
						break;

					// prefab
					case 1:
						this.fileFull = CharagekiManager.GetResourceBasePath() + TextFormater.FormatPath(items[1]);
						this.file = TextFormater.FormatPath(items[1]);
						break;

					case 2:
						// Numbers are read with the invariant culture, so '.' is the decimal
						// point; a malformed number throws, and the arguments after it are not
						// read.
						this.x = float.Parse (items[1], CultureInfo.InvariantCulture);
						// Any transform key makes Execute apply the full transform.
						// Omitted values keep their defaults, so sz stays 0 unless given.
						this.withParameter = true; 
						break;

					case 3:
						this.y = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true; 
						break;

					case 4:
						this.z = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true; 
						break;

					case 5:
						this.rx = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true; 
						break;

					case 6:
						this.ry = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true; 
						break;

					case 7:
						this.rz = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true; 
						break;

					case 8:
						this.sx = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true;
						break;

					case 9:
						this.sy = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true; 
						break;

					case 10:
						this.sz = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true;
						break;

					case 11:
						this.fadeRatio = float.Parse (items[1], CultureInfo.InvariantCulture);
						this.withParameter = true;
						break;

					case 12:
						// The number is cast straight to the enum, so scripts pass the enum's
						// integer value, not its name.
						this.backgroundTime = (CommonDef.BackgroundTimeSlot)(int.Parse (items[1]));
						break;

					case 13:
						// bool.Parse accepts true or false in any letter case and throws on
						// anything else.
						this.visible = bool.Parse (items[1]);
						break;

					case 14:
						this.mobNo = int.Parse (items[1]);
						break;
					}
				}
			} // for i
		}
		
		private void Execute(bool value, Program prog)
		{
			this.SetLockState (true);

			if (value) {
				// Resources are tried first; only when that returns null is external data looked
				// up by the short file path, and it is used only when its type is PREFAB.
				GameObject prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(this.fileFull);

				bool isRead = false;
				if (prefab == null) {
					isRead = true;
				}
				if (isRead) {
					var external = CharagekiManager.GetExternalData (this.file);
					if (external != null) {
						if (external.dataType == ExternalData.eTYPE.PREFAB) {
							prefab = external.dataLoadPrefab;

							CoreDebug.Log ("[CommandPrefab] Can't find Prefab : " + this.fileFull + "\n" + " used ExternalData(" + this.file + ")", "cyan");
						} else {
							CoreDebug.LogError ("[CommandPrefab] Can NOT Find Prefab in Resources, nor ExternalData :\n" + this.fileFull + " ,#" + this.file + "#", "red");
						}
					} else {
						CoreDebug.LogError ("[CommandPrefab] Can NOT Find Prefab in Resources, nor ExternalData :\n" + this.fileFull + " ,#" + this.file +"#", "red");
					}
				}

				if (prefab != null){
					GameObject instance = GameObject.Instantiate(prefab) as GameObject;
					if(instance != null)
				    {
						CommonDef.CheckAudioListener(instance);

						if (this.withParameter) {
							instance.transform.rotation = Quaternion.Euler (this.rx, this.ry, this.rz);
							instance.transform.localScale = new Vector3 (this.sx, this.sy, this.sz);
							// Without transform arguments the instance keeps the prefab's own
							// transform.
							instance.transform.position = new Vector3 (this.x, this.y, this.z);
						}

						instance.name = prefabName;

						// The instance starts inactive; a later prefabShow or fade command
						// activates it.
						instance.SetActive(false);

						if (CharagekiManager.I.rootObject != null) {
							// Passing false keeps the local transform, so the rotation, scale and
							// position set above become values relative to the root object.
							instance.transform.SetParent (CharagekiManager.I.rootObject.transform, false);
						}

						if (backgroundTime != CommonDef.BackgroundTimeSlot.Unknown) {
							SetBackgroundTime (instance, this.backgroundTime);
						}
				
						if (this.mobNo > 0) {
							// For example, mobNo=7 gives the child path mob/007, searched relative
							// to the instance.
							var mobName = string.Format ("mob/{0:D3}", this.mobNo);
							var mobTransform = instance.transform.FindChild (mobName);
							if (mobTransform != null) {
								mobTransform.gameObject.SetActive (true);
							}
						}

						// Inactive children are included, so sprites under hidden mobs are covered
						// too.
						List<SpriteRenderer> renderList = instance.GetComponentsInChildren <SpriteRenderer> (true).ToList (); 

						foreach (SpriteRenderer i in renderList) {
							string shaderName = i.material.shader.name;
							if(string.IsNullOrEmpty(shaderName)){
								continue;
							}
							// Each renderer's material gets the shader that Shader.Find returns
							// for its current shader name; when none is found, the current shader
							// stays. Reading material gives each renderer its own material
							// instance.
							Shader reloadShader = Shader.Find(shaderName);
							if(reloadShader != null){
								i.material.shader = reloadShader;
							}
						}
				    }
				}
			} else {
				// Remove
				GameObject instance = CommonDef.GameObjectFind(this.prefabName);
				if(instance != null)
				{
					// Only the object found by name is destroyed; if nothing matches, prefabOff
					// does nothing.
					GameObject.Destroy(instance);
					instance = null;
				}
			}

			this.SetLockState (false);
		}
		
		private void ExecuteShow(Program prog)
		{
			this.SetLockState (true);

			GameObject instance = CommonDef.GameObjectFind(this.prefabName);
			if(instance != null)
			{
				// visible defaults to true, so prefabShow without a visible key shows the object.
				instance.SetActive(this.visible);
			}

			this.SetLockState (false);
		}
		
		private void ExecuteFadeIn(Program prog)
		{
			this.SetLockState (true);

			GameObject instance = CommonDef.GameObjectFind(this.prefabName);
			if(instance != null)
			{
				// The object is activated before the fade starts, so an instance that is still
				// hidden can be faded in.
				instance.SetActive(true);
				FadeIn (instance, this.backgroundTime);
			}

			this.SetLockState (false);
		}

		private void ExecuteFadeOut(Program prog)
		{
			this.SetLockState (true);

			GameObject instance = CommonDef.GameObjectFind(this.prefabName);
			if(instance != null)
			{
				instance.SetActive(true);
				FadeOut (instance);
			}

			this.SetLockState (false);
		}		

		private void ExecuteChangeBgTime()
		{
			this.SetLockState (true);

			GameObject instance = CommonDef.GameObjectFind(this.prefabName);
			if(instance != null)
			{
				SetBackgroundTime (instance, this.backgroundTime);
			}

			this.SetLockState (false);
		}
		
		private void ExecuteMob()
		{
			this.SetLockState (true);

			GameObject instance = CommonDef.GameObjectFind(this.prefabName);
			if(instance != null)
			{
				if (this.mobNo > 0) {
					var mobName = string.Format ("mob/{0:D3}", this.mobNo);

					var mobTransform = instance.transform.FindChild (mobName);
					if (mobTransform != null) {
						// visible decides whether the mob is shown or hidden; it defaults to
						// shown.
						mobTransform.gameObject.SetActive (this.visible);
					}
				}
			}

			this.SetLockState (false);
		}
		
		/// <summary>
		/// Does nothing when the object has no CharagekiBgTimeslot, or when the slot is Unknown or
		/// not one of the three handled values.
		/// </summary>
		private void SetBackgroundTime(GameObject prefabValue, CommonDef.BackgroundTimeSlot timeValue)
		{
			CharagekiBgTimeslot bg = prefabValue.GetComponent<CharagekiBgTimeslot> ();

			if (bg != null) {
				switch (timeValue) {
				case CommonDef.BackgroundTimeSlot.Night:
					bg.SetNight ();
					break;
				case CommonDef.BackgroundTimeSlot.Sunset:
					bg.SetSunset ();
					break;
				case CommonDef.BackgroundTimeSlot.Daylight:
					bg.SetDaylight ();
					break;
				}
			}
		}
		
		private void FadeIn(GameObject prefabValue, CommonDef.BackgroundTimeSlot timeValue)
		{
			CharagekiBgTimeslot bg = prefabValue.GetComponent<CharagekiBgTimeslot> ();
			
			if (bg != null) {
				switch (timeValue) {
				case CommonDef.BackgroundTimeSlot.Night:
					bg.FadeInNight (this.fadeRatio);
					break;
				case CommonDef.BackgroundTimeSlot.Sunset:
					bg.FadeInSunset (this.fadeRatio);
					break;
				case CommonDef.BackgroundTimeSlot.Daylight:
					bg.FadeInDayLight (this.fadeRatio);
					break;
				}
			}
		}
		
		/// <summary>
		/// Unlike FadeIn, this needs no time slot; it uses only fadeRatio.
		/// </summary>
		private void FadeOut(GameObject prefabValue)
		{
			CharagekiBgTimeslot bg = prefabValue.GetComponent<CharagekiBgTimeslot> ();
			
			if (bg != null) {
				bg.FadeOut (this.fadeRatio);
			}
		}
			
		/// <summary>
		/// Lock calls are skipped when no CharagekiManager instance exists, so the commands still
		/// run without one.
		/// </summary>
		private void SetLockState(bool value)
		{
			if (CharagekiManager.I != null) {
				CharagekiManager.I.SetLockState (value);
			}
		}
	}
}
