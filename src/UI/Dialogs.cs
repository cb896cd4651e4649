/*
 * XML-serializable dialogue data. Each named entry maps a key to the first of a chain of replicas
 * linked through m_next. One static instance is shared. LoadInstance deserializes it once from the
 * "dialogs" text resource and caches it. Save writes the cached instance to dialogs.xml in
 * streaming assets, or a two-entry sample when nothing has been loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using System.Xml;

namespace UI
{
	[Serializable()]
	public class Replica {
		public ECharacter m_eCharacter;
		public string m_strText;
		public bool m_bIsHelp;
		public string m_strFingerAnchor;
		public int m_iAddHelpState;
		public int m_iPlanetAngle;
		public string m_strEvent;
		/// <summary>
		/// A null m_next ends the chain.
		/// </summary>
		public Replica m_next;
	}

	[Serializable()]
	public class Dialogs {

		/// <summary>
		/// A list of key/value structs stands in for a dictionary, because XmlSerializer cannot
		/// serialize Dictionary.
		/// </summary>
		[Serializable()]
		public struct Dict {
			public string key;
			public Replica val;
		}
		
		public List<Dict> m_arDialogs = new List<Dict>();

		private static Dialogs s_dialogs = null;

		public static void Save() {
			if(s_dialogs == null) {
				s_dialogs = new Dialogs();
				s_dialogs.m_arDialogs.Add (new Dict() {
				    key = "start",
		            val = new Replica() {
						m_eCharacter = ECharacter.PRINCESS,
						m_strText = "OMG",
						m_next = new Replica() {
							m_eCharacter = ECharacter.DWARF,
							m_strText = "OMG!!!",
						}
					}
				    });  

				s_dialogs.m_arDialogs.Add (new Dict() {
				    key = "start2",
		            val = new Replica() {
						m_eCharacter = ECharacter.PRINCESS,
						m_strText = "OMG",
						m_next = new Replica() {
							m_eCharacter = ECharacter.DWARF,
							m_strText = "OMG!!!",
						}
					}
				    });  
			}


			XmlSerializer serializer = new XmlSerializer(typeof(Dialogs));
			// FileMode.Create overwrites any existing dialogs.xml.
			FileStream stream = new FileStream( Application.streamingAssetsPath + "/dialogs.xml",  FileMode.Create);
			serializer.Serialize(stream, s_dialogs);
			stream.Close();
		}

		public static Dialogs LoadInstance() {
			if(s_dialogs != null) {
				return s_dialogs;
			}
			
			try {
				XmlSerializer serializer = new XmlSerializer(typeof(Dialogs));
				TextAsset text = Resources.Load("dialogs") as TextAsset;
				TextReader reader = new StringReader(text.text);
				XmlTextReader xmlReader = new XmlTextReader(reader);
				// With no resolver, the reader does not fetch external resources such as DTDs that
				// the XML refers to.
				xmlReader.XmlResolver = null;

				Dialogs inst = (Dialogs)serializer.Deserialize(xmlReader);
				reader.Close();
				s_dialogs = inst;
				
				return inst;

			} catch(Exception e) {
				Debug.LogError(e.ToString());
			}
			return null;
		}
		
	}
}
