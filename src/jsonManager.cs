/*
 * Parses JSON with LitJson into static lists and saved preferences. Each list builder replaces its
 * list, adds every entry that parses, and then appends the local user, built from SaveLoad values
 * such as those GetProfileInfo saves. Friends are ordered by score, highest first.
 */
using LitJson;

///------------
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class jsonManager : MonoBehaviour
{
	//List
	public static List<FriendInfo> FriendsList;
	public static List<TopScore> TopScoreList;
	
	//-Json parse
	
	//request_friends
	public static void GetFreindsList (string json)
	{
	    print(json);
		
		//New List
		FriendsList = new List<FriendInfo> ();

			// Errors from parsing or from the friend_list lookup are not caught here; only the
			// reads for each entry are.
			JsonData data = JsonMapper.ToObject (json);
			
			print ("Friend Count = " + data ["friend_list"].Count);
			
			for (int i=0; i<data["friend_list"].Count ; i++) {
				
				FriendInfo Info = new FriendInfo ();	
					

				// An entry whose reads throw, for example a score that is not an integer, is
				// logged and skipped; Add comes last, so no half-filled entry is kept.
				try {
				Info.id = data ["friend_list"][i]["id"].ToString ();
				Info.image_url =  data ["friend_list"][i]["profile_image_url_https"].ToString ();
				Info.score = int.Parse(data ["friend_list"][i]["score"].ToString ());
				Info.TheName = data ["friend_list"][i]["name"].ToString ();
				Info.screen_name = data ["friend_list"][i]["screen_name"].ToString ();
					
				FriendsList.Add (Info);
					
				}	catch(Exception ex)
					{

					print("Exception "+ex);
						
					}

				}

				// Appended after the loop even when friend_list is empty, so a finished call
				// leaves at least one entry.
				FriendInfo MyOne = new FriendInfo();

				MyOne.id = SaveLoad.GetString ("Id");
					
				MyOne.image_url = SaveLoad.GetString ("PicURL");

				MyOne.score = SaveLoad.GetInt ("HighScore");
				
				MyOne.TheName =  SaveLoad.GetString ("MyName");
				
				MyOne.screen_name = SaveLoad.GetString ("MyName");

				FriendsList.Add(MyOne);



				// Sorting ascending and then reversing puts the highest first: scores 5, 12 and 8
				// become 12, 8 and 5. List.Sort is unstable, so tied scores may change order.
				FriendsList.Sort ((a,b)=> a.score.CompareTo(b.score));

				FriendsList.Reverse ();

				for (int i=0; i<FriendsList.Count; i++) {

				print (FriendsList [i].screen_name + " Score " + FriendsList[i].score);
					
				}
		
	}
	
	public static void GetProfileInfo (string json)
	{

		
		JsonData data = JsonMapper.ToObject (json);
	
		SaveLoad.SetString ("PicURL" , data ["profile"].ToString());

		SaveLoad.SetString ("MyName" , data ["name"].ToString());
		
		
		print ( data ["name"].ToString ());

	}

	public static void GetTopScoreList (string json)
	{
		print(json);
		
		//New List
		TopScoreList = new List<TopScore> ();
		
		JsonData data = JsonMapper.ToObject (json);
		
		// Top scores keep the order received, and the local user is added last with no id.
		print ("Friend Count = " + data ["players"].Count);
		
		for (int i=0; i<data["players"].Count ; i++) {
			
			TopScore Info = new TopScore ();	

			
			try {
				Info.image_url =  data ["players"][i]["profile"].ToString ();
				Info.score = int.Parse(data ["players"][i]["score"].ToString ());
				Info.TheName = data ["players"][i]["name"].ToString ();
				Info.screen_name = data ["players"][i]["screen_name"].ToString ();
				
				TopScoreList.Add (Info);
				
			}	catch(Exception ex)
			{
				
				print("Exception "+ex);
				
			}
			
		}



		TopScore MyOne = new TopScore();
		
		MyOne.image_url = SaveLoad.GetString ("PicURL");
		
		MyOne.score = SaveLoad.GetInt ("HighScore");
		
		MyOne.TheName =  SaveLoad.GetString ("MyName");
		
		MyOne.screen_name = SaveLoad.GetString ("MyName");

		TopScoreList.Add(MyOne);

		for (int i=0; i<TopScoreList.Count; i++) {
			
			print (TopScoreList [i].screen_name +  " Score " + TopScoreList[i].score);
			
		}
		
	}
	
	

	
	
	//---class
	public class FriendInfo
	{
		public string id;
		
		public string image_url;
		
		public Sprite SpritePic;
		
		public string screen_name;
		
		public string TheName;
		
		public int score;
		
		
	}

	public class TopScore
	{
		public string image_url;
		
		public Sprite SpritePic;
		
		public string screen_name;
		
		public string TheName;
		
		public int score;

	}

	//---

	
	}
