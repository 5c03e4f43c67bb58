using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// The level's event database: its events, the inventory events and its dialogs, read from the
/// level's XML file in Resources (events/[level name]; the inventory events in events/InventoryEvents).
/// IEvent, IAction and its kinds, Condition and its kinds, Dialog and DialogOption read and write
/// themselves through this object, one call after the other, on one document written indented
/// (one element a line, a value on its element's line).
/// </summary>
public class Persistence {
	
	public const string kPath = "events/";
	public const string kInventoryFile = "InventoryEvents";
	
	protected static Persistence sInstance = null;
	
	/// <summary>
	/// Name of the level whose events these are.
	/// </summary>
	public string mLevelName;
	
	/// <summary>
	/// Dialogs of the level, for DialogManager.
	/// </summary>
	public Dialog[] mDialogs = new Dialog[0];
	
	/// <summary>
	/// Reader on the document being read.
	/// </summary>
	public XmlReader mvXmlReader = null;
	
	protected XmlWriter mvXmlWriter = null;
	protected string mvFileName = string.Empty;
	protected Dictionary<int, IEvent> mvEvents = new Dictionary<int, IEvent>();
	protected Dictionary<int, IEvent> mvInventoryEvents = new Dictionary<int, IEvent>();
	
	protected Persistence( string levelName ){
		mLevelName = levelName;
	}
	
	/// <summary>
	/// The database of the current level.
	/// </summary>
	public static Persistence GetInstance(){
		
		if( sInstance == null ){
			sInstance = new Persistence( Application.loadedLevelName );
		}
		
		return sInstance;
	}
	
	public static Persistence GetInstance( string levelName ){
		return GetInstance( levelName, true );
	}
	
	/// <summary>
	/// Makes the database of this level the current one.
	/// </summary>
	/// <param name='reuse'>
	/// True to keep the database already open for this level, false to start a new one.
	/// </param>
	public static Persistence GetInstance( string levelName, bool reuse ){
		
		if( sInstance == null || !reuse || sInstance.mLevelName != levelName ){
			sInstance = new Persistence( levelName );
		}
		
		return sInstance;
	}
	
	public static void ClearInstance(){
		sInstance = null;
	}
	
	/// <summary>
	/// Adds an event to the level; an event without an ID (-1) gets the first free one.
	/// </summary>
	public static void AddEvent( IEvent e ){
		if( e.mID < 0 ){
			e.mID = GetInstance().FreeEventID();
		}
		GetInstance().mvEvents[ e.mID ] = e;
	}
	
	public static IEvent GetEvent( int id ){
		
		IEvent result = null;
		if( sInstance != null ){
			sInstance.mvEvents.TryGetValue( id, out result );
		}
		
		return result;
	}
	
	public static IEvent GetInventoryEvent( int id ){
		
		IEvent result = null;
		if( sInstance != null ){
			sInstance.mvInventoryEvents.TryGetValue( id, out result );
		}
		
		return result;
	}
	
	/// <summary>
	/// Reads the events and dialogs of the level.
	/// </summary>
	public void ReadAll(){
		
		mvEvents.Clear();
		List<Dialog> dialogs = new List<Dialog>();
		
		if( Open( mLevelName ) ){
			
			while( mvXmlReader.Read() ){
				
				if( mvXmlReader.NodeType != XmlNodeType.Element ){
					continue;
				}
				
				if( mvXmlReader.Name == "IEvent" ){
					IEvent newEvent = IEvent.ReadFromXml();
					mvEvents[ newEvent.mID ] = newEvent;
				}else if( mvXmlReader.Name == "Dialog" ){
					dialogs.Add( Dialog.ReadFromXml() );
				}
			}
			
			mvXmlReader.Close();
		}
		
		mDialogs = dialogs.ToArray();
	}
	
	/// <summary>
	/// Reads the events of the inventory objects, the same in every level.
	/// </summary>
	public void ReadInventoryEvents(){
		
		mvInventoryEvents.Clear();
		
		if( !Open( kInventoryFile ) ){
			return;
		}
		
		while( mvXmlReader.ReadToFollowing( "IEvent" ) ){
			IEvent newEvent = IEvent.ReadFromXml( true );
			mvInventoryEvents[ newEvent.mID ] = newEvent;
		}
		
		mvXmlReader.Close();
	}
	
	protected bool Open( string fileName ){
		
		TextAsset file = Resources.Load( kPath + fileName, typeof( TextAsset ) ) as TextAsset;
		if( file == null ){
			return false;
		}
		
		mvFileName = kPath + fileName;
		mvXmlReader = XmlReader.Create( new StringReader( file.text ) );
		
		return true;
	}
	
	/// <summary>
	/// Writes the events and dialogs of the level with their own WriteToXml.
	/// </summary>
	/// <returns>
	/// The document, to be kept as the level's file.
	/// </returns>
	public string WriteAll(){
		
		StringBuilder text = new StringBuilder();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.IndentChars = "\t";
		settings.OmitXmlDeclaration = true;
		mvXmlWriter = XmlWriter.Create( text, settings );
		
		StartElement( "Level", "name", mLevelName );
		
		StartElement( "Events" );
		foreach( IEvent e in new List<IEvent>( mvEvents.Values ) ){
			e.WriteToXml();
		}
		EndElement();
		
		StartElement( "Dialogs" );
		for( int i = 0; i < mDialogs.Length; i++ ){
			mDialogs[i].WriteToXml();
		}
		EndElement();
		
		EndElement();
		mvXmlWriter.Close();
		mvXmlWriter = null;
		
		return text.ToString();
	}
	
	#region Writing
	
	/// <summary>
	/// Starts an event element with its ID; an event without one (-1) gets the first free ID.
	/// </summary>
	public int StartIDEvent( string tag, int id ){
		return StartIDObject( tag, id < 0 ? FreeEventID() : id );
	}
	
	/// <summary>
	/// The first ID that no event of the level uses.
	/// </summary>
	protected int FreeEventID(){
		
		int id = 1;
		while( mvEvents.ContainsKey( id ) ){
			id++;
		}
		
		return id;
	}
	
	/// <summary>
	/// Starts an element with its ID.
	/// </summary>
	public int StartIDObject( string tag, int id ){
		
		StartElement( tag );
		WriteString( "ID", id );
		
		return id;
	}
	
	public void StartElement( string name ){
		mvXmlWriter.WriteStartElement( name );
	}
	
	public void StartElement( string name, string attributeName, string attributeValue ){
		mvXmlWriter.WriteStartElement( name );
		mvXmlWriter.WriteAttributeString( attributeName, attributeValue );
	}
	
	public void EndElement(){
		mvXmlWriter.WriteEndElement();
	}
	
	public void WriteString( string name, string value ){
		mvXmlWriter.WriteElementString( name, value );
	}
	
	public void WriteString( string name, int value ){
		WriteString( name, value.ToString( CultureInfo.InvariantCulture ) );
	}
	
	public void WriteString( string name, long value ){
		WriteString( name, value.ToString( CultureInfo.InvariantCulture ) );
	}
	
	public void WriteString( string name, float value ){
		WriteString( name, value.ToString( CultureInfo.InvariantCulture ) );
	}
	
	public void WriteString( string name, bool value ){
		WriteString( name, value ? "1" : "0" );
	}
	
	public void WriteString( string name, Vector2 value ){
		WriteString( name, value.x.ToString( CultureInfo.InvariantCulture ) + " " + value.y.ToString( CultureInfo.InvariantCulture ) );
	}
	
	public void WriteString( string name, Vector3 value ){
		WriteString( name, value.x.ToString( CultureInfo.InvariantCulture ) + " " + value.y.ToString( CultureInfo.InvariantCulture ) + " " + value.z.ToString( CultureInfo.InvariantCulture ) );
	}
	
	#endregion
	
	#region Reading
	
	/// <summary>
	/// Moves the reader one node on.
	/// </summary>
	public void ReadNext(){
		mvXmlReader.Read();
	}
	
	/// <summary>
	/// Name of the node the reader is on.
	/// </summary>
	public string ReadElementName(){
		return mvXmlReader.Name;
	}
	
	/// <summary>
	/// Attribute of the element the reader is on, empty if it has none.
	/// </summary>
	public string GetAttribute( string name ){
		
		string result = mvXmlReader.GetAttribute( name );
		
		return result == null ? string.Empty : result;
	}
	
	/// <summary>
	/// Moves the reader on to the next element start.
	/// </summary>
	public void MoveToNextElement(){
		
		while( mvXmlReader.Read() && mvXmlReader.NodeType != XmlNodeType.Element ){
		}
	}
	
	/// <summary>
	/// Moves the reader to the next element of this name, unless it is already on one.
	/// </summary>
	public void MoveToNextElement( string name ){
		
		if( mvXmlReader.NodeType != XmlNodeType.Element || mvXmlReader.Name != name ){
			mvXmlReader.ReadToFollowing( name );
		}
	}
	
	/// <summary>
	/// Reads the value of the next element of this name (or of the one the reader is on), leaving
	/// the reader on its end.
	/// </summary>
	public string ReadElementValue( string name ){
		
		MoveToNextElement( name );
		
		return mvXmlReader.ReadString();
	}
	
	/// <summary>
	/// File and place of the reader, for messages.
	/// </summary>
	public string GetFileInfo(){
		
		IXmlLineInfo info = mvXmlReader as IXmlLineInfo;
		
		return mvFileName + " line " + info.LineNumber + " position " + info.LinePosition;
	}
	
	#endregion
}
