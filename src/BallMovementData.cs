/*
 * Holds an ordered list of MovementData for one ball, which JsonFx reads and writes as an array
 * under the key "m"; everything else edits the list through list-style wrappers. The ball id comes
 * either from a constructor argument or from parsing the name.
 */
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class BallMovementData {
	private string name;
	public int ballId = -1;
	
	private List<MovementData> movementList = new List<MovementData>();
	public BallMovementData() {}
	
	public BallMovementData(int _ballId){
		ballId = _ballId;
	}
	
	public BallMovementData(string _name){ Name = _name;}
	
	public string Name { 
		// The text after the first four characters must parse as an int, so a name whose tail is
		// "12" gives ballId 12. Names of four characters or fewer leave ballId unchanged.
		set { name = value;if(value != null && value.Length > 4)ballId = int.Parse(name.Substring(4)); }
	}
	
	[JsonNameAttribute("m")]
	public MovementData[] movements { 
		get { return movementList.ToArray(); } 
		set { movementList = new List<MovementData>(value); }
	}
	
	public void Add(MovementData item){ movementList.Add(item); }

	public MovementData Get(int index){ return movementList[index]; }
	
	public void AddRange(IEnumerable<MovementData> collection){ movementList.AddRange(collection); }
	
	public void AddRange(BallMovementData collection){ movementList.AddRange(collection.movementList); }
	
	public int Count { get{return movementList.Count;} }
	
	public void RemoveAt(int index){ movementList.RemoveAt(index); }
	public void Remove(MovementData item){ movementList.Remove(item); }
	
	public MovementData Find(int count) { return movementList.Find(movement=>movement.count == count); }
}
