/*
 * Fetches server feature switches and stores them as local preferences. When the error code is
 * zero, ProcessReply decodes the reply's "op" field into a list of key/value entries.
 * setGameConfig writes each recognised key to IDSPlayerPrefs, saves once and sets the static
 * hasInit flag. A parse failure logs the stack trace and marks the reply failed, and hasInit then
 * keeps its earlier value.
 */
using System;
using FendeNor.Lorlabex.Core;
using Calvitec.MatchEngine.Libs.SimpleJSON;
using WelleVo.MatchEngine.Libs;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Utils;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using System.Collections;
using WelleVo.Lorlabex.Core.DataHelpers;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public class GameConfigCommand : Command
    {
        /// <summary>
        /// Becomes true only after a full pass of setGameConfig and its save; nothing in this class
        /// resets it.
        /// </summary>
        public static bool hasInit = false;
        public GameConfigCommand():base()
        {
            Hashtable sendParamsHt = new Hashtable();
            Hashtable info = new Hashtable();
            info["playerid"] = CalvitecApiHelper.getPlayerID();
            string key = Command.getRequestKey();
            sendParamsHt["request_key"] = key;
            this.paramsString = MiniJSON.jsonEncode(sendParamsHt, false, 0);
            this.requestKey =  key;
        }
        
        public override void ProcessReply (CommandReply reply)
		{
			if (reply.error == 0) {
				reply.Success = true;
				try {
					JSONNode packageNode = reply.Data;
                    string op = packageNode["op"].ToString();
                    ArrayList opList = MiniJSON.jsonDecode(op) as ArrayList;
                    setGameConfig(opList);
                } catch (Exception e) {
					Debug.LogError (e.StackTrace);
					reply.Success = false;
				}
			} else {
				reply.Success = false;
			}
		}

        /// <summary>
        /// Keys must match exactly, and unknown keys are skipped. Values go through Convert, so "1"
        /// and 1 both give 1, but a non-numeric value or a non-object entry throws and aborts the
        /// remaining entries, the save and hasInit.
        /// </summary>
        private void setGameConfig(ArrayList configList)
        {
            for(int i = 0; i < configList.Count; i++)
            {
                Hashtable tempHT = configList[i] as Hashtable;
                string key = Convert.ToString(tempHT["key"]);
                if (key == "cdkey")
                {
                    IDSPlayerPrefs.SetInt(IDSPlayerPrefsKeys.OpenCDKey.ToString(), Convert.ToInt32(tempHT["value"]));
                }else if (key == "social")
                {
                    IDSPlayerPrefs.SetInt(IDSPlayerPrefsKeys.OpenSocial.ToString(), Convert.ToInt32(tempHT["value"]));
                }else if(key == "share")
                {
                    IDSPlayerPrefs.SetInt(IDSPlayerPrefsKeys.OpenShare.ToString(), Convert.ToInt32(tempHT["value"]));
                }else if (key == "sidemap")
                {
                    IDSPlayerPrefs.SetMapView(Convert.ToInt32(tempHT["value"]));
                }
                else if (key == "mapnum")
                {
                    int newLevel = Convert.ToInt32(tempHT["value"]);
                    // The level cap never goes below 200: a server value of 150 is stored as 200,
                    // while 250 stays 250.
                    if (newLevel < 200)
                    {
                        newLevel = 200;
                    }
                    IDSPlayerPrefs.SetMaxLevel(newLevel);
                }else if(key == "paymentconfig")
                {
                    IDSPlayerPrefs.SetFloat(IDSPlayerPrefsKeys.PaymentConfig.ToString(), Convert.ToSingle(tempHT["value"]));
                }else if (key == "offlinepay")
                {
                    IDSPlayerPrefs.SetInt(IDSPlayerPrefsKeys.OfflinePay.ToString(), Convert.ToInt32(tempHT["value"]));
                }
            }
            // Save runs once, only after the whole list has been processed.
            IDSPlayerPrefs.Save();
            hasInit = true;
        }

    }    
}
