/*
 * Registers soundPlay and soundStop on the ScriptVM at Start. soundPlay checks bgm, se and voice
 * independently, so one line can play several cues at once. soundStop stops every kind unless a
 * type is given.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Charageki
{
    /// <summary>
    /// サウンドコマンド: "soundPlay bgm=|se=|voice=, useCsv=" plays a music, sound or voice cue (with
    /// useCsv=true the name is a csv code whose cell holds the cue name); "soundStop type=" stops
    /// ALL, BGM, SE or VOICE (CommonDef.eSOUNDTYPE).
    /// </summary>
    public class CommandAudio : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("soundPlay", (args, prog) =>
            {
                // Copies the args into a list, the form CheckArgumentsByName takes.
                var list = new List<string>(args);
                string value;
                bool useCsv = false;
                if (CommonDef.CheckArgumentsByName(list, "useCsv", out value))
                {
                    // A value that fails TryParse leaves useCsv false, so the name is used as
                    // written.
                    bool.TryParse(value, out useCsv);
                }

                var audio = PersistentSingleton<AudioManager>.I;
                if (CommonDef.CheckArgumentsByName(list, "bgm", out value))
                {
                    audio.PlayBgm(CueName(value, useCsv));
                }
                if (CommonDef.CheckArgumentsByName(list, "se", out value))
                {
                    audio.PlaySe(CueName(value, useCsv));
                }
                // スキップ中はボイスを鳴らさない
                if (CommonDef.CheckArgumentsByName(list, "voice", out value) && !prog.isSkip)
                {
                    audio.PlayVoice(CueName(value, useCsv));
                }
            });

            vm.AddCommand("soundStop", (args, prog) =>
            {
                string value;
                var type = CommonDef.eSOUNDTYPE.ALL;
                if (CommonDef.CheckArgumentsByName(new List<string>(args), "type", out value))
                {
                    // Enum.Parse is case-sensitive. An unknown name such as "bgm" throws instead
                    // of falling back to ALL.
                    type = (CommonDef.eSOUNDTYPE)System.Enum.Parse(typeof(CommonDef.eSOUNDTYPE), value);
                }

                var audio = PersistentSingleton<AudioManager>.I;
                // For example, type=SE passes only the second check and stops sound effects alone.
                if (type == CommonDef.eSOUNDTYPE.ALL || type == CommonDef.eSOUNDTYPE.BGM)
                {
                    audio.StopBgm();
                }
                if (type == CommonDef.eSOUNDTYPE.ALL || type == CommonDef.eSOUNDTYPE.SE)
                {
                    audio.StopSe();
                }
                if (type == CommonDef.eSOUNDTYPE.ALL || type == CommonDef.eSOUNDTYPE.VOICE)
                {
                    audio.StopVoice();
                }
            });
        }

        private static string CueName(string value, bool useCsv)
        {
            if (!useCsv)
            {
                return value;
            }
            csvCell cell = csvFunc.GetCellFromCode(value);
            // If the csv code has no cell, the code itself is used as the cue name.
            return (cell != null) ? cell.value : value;
        }
    }
}
