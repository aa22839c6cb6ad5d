/*
 * Places car markers on a minimap quad by mapping each tracked car's world x and z position
 * between two scene corner objects onto the width and height measured between two minimap corner
 * objects. initialise must run first. It fixes the map number, shifts the mesh UVs, copies the
 * track's minimap image into the quad's texture, finds the corner and marker objects, and hides
 * every marker. linkCarToMiniMap then assigns car transforms to marker slots and shows those
 * markers. Each frame, Update moves every shown marker and turns slot 0's marker to follow that
 * car's heading. Some map numbers swap the scene axes.
 */
using UnityEngine;

[System.Serializable]
public class UIMiniMapHandler : MonoBehaviour
{
	private GameObject UI_object_MiniMap;
	private Mesh Mesh__MiniMap;
	private Vector2[] uvs;
	private Vector2[] uvs_default_MiniMap;
	private float uvs_MiniMap_Usize;
	private float uvs_MiniMap_Vsize;
	/// <summary>
	/// Public, but initialise overwrites both from the minimap corner objects.
	/// </summary>
	public float mapWidth;
	public float mapHeight;
	private Transform mapCorner_TL;
	private Transform mapCorner_BR;
	private Transform sceneCorner_TL;
	private Transform sceneCorner_BR;
	private Transform[] cars;
	private GameObject[] marker;
	private Transform[] markerTrans;
	/// <summary>
	/// Counts linkCarToMiniMap calls, including the local player, and gives the next free marker
	/// slot.
	/// </summary>
	private int numCars;
	private int currentMap;
	/// <summary>
	/// Set once slot 0 holds the local player; it changes which slot the other cars take.
	/// </summary>
	private bool localPlayerMarked;
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		// Until initialise and at least one link have run, numCars is 0, so this return also keeps
		// the loop away from the unassigned arrays.
		if(numCars == 0)
			return;
		
		float carToSceneX = 0;
		float carToSceneY = 0;
		for(int i=0; i < Consts.MAX_NUM_CARS; i++)
		{
			if(markerTrans[i].gameObject.active == true)
			{
				// A null car, which includes a destroyed one under Unity's equality, hides its
				// marker. Hidden markers are skipped on later frames.
				if(cars[i] == null){
					markerTrans[i].gameObject.active = false;
					continue;
				}
				
				// For these adjusted map numbers, scene x drives the marker's x. Every other map
				// swaps the axes in the else branch.
				if(currentMap == 04 || currentMap == 05 ||
				   currentMap == 07 || currentMap == 08 || currentMap == 09 || currentMap == 10 ||
				   currentMap == 13 || currentMap == 14 || currentMap == 15 || currentMap == 16 ||
				   currentMap == 19 || currentMap == 20 || currentMap == 21 || currentMap == 22)
				{
					// This gives the fraction of the way from the TL corner to the BR corner,
					// where 0 is TL and 1 is BR. With TL x at 0, BR x at 200, a car at x 50 and
					// mapWidth 10, the fraction is 0.25 and the local X is 5 - 2.5 = 2.5.
					carToSceneX = (cars[i].position.x-sceneCorner_TL.position.x)/(sceneCorner_BR.position.x-sceneCorner_TL.position.x);
			   		carToSceneY = (cars[i].position.z-sceneCorner_TL.position.z)/(sceneCorner_BR.position.z-sceneCorner_TL.position.z);
					float localPosition_X = (mapWidth*0.5f) -(carToSceneX*mapWidth);
		    		Vector3 localPosition = markerTrans[i].localPosition;
		    		markerTrans[i].localPosition = new Vector3(
						localPosition_X,
						localPosition.y,
						localPosition.z
						);
			   		// A fraction of 0 puts the marker at -mapHeight/2, and a fraction of 1 puts it
			   		// at +mapHeight/2.
			   		float localPosition_Y = -(mapHeight*0.5f) +(carToSceneY*mapHeight);
		    		localPosition = markerTrans[i].localPosition;
		    		markerTrans[i].localPosition = new Vector3(
						localPosition.x,
						localPosition_Y,
						localPosition.z
						);					
				}
				else
				{
			   		// Both fractions are computed the same way, but here scene z positions the
			   		// marker's x and scene x positions its y.
			   		carToSceneY = (cars[i].position.z-sceneCorner_TL.position.z)/(sceneCorner_BR.position.z-sceneCorner_TL.position.z);
			   		carToSceneX = (cars[i].position.x-sceneCorner_TL.position.x)/(sceneCorner_BR.position.x-sceneCorner_TL.position.x);
					
					float localPosition_X = (mapWidth*0.5f) -(carToSceneY*mapWidth);
		    		Vector3 localPosition = markerTrans[i].localPosition;
		    		markerTrans[i].localPosition = new Vector3(
						localPosition_X,
						localPosition.y,
						localPosition.z
						);
			   		float localPosition_Y = -(mapHeight*0.5f) +(carToSceneX*mapHeight);
		    		localPosition = markerTrans[i].localPosition;
		    		markerTrans[i].localPosition = new Vector3(
						localPosition.x,
						localPosition_Y,
						localPosition.z
						);					
				}
			}
		}
		
		// Only slot 0, the local player's marker, is rotated.
		if(markerTrans[0].gameObject.active == true)
		{
			// This is the unsigned angle, from 0 to 180, between the car's right vector flattened
			// onto the XZ plane and world +x.
			float angleY = Vector3.Angle(Vector3.Scale(cars[0].right, new Vector3(1, 0, 1)), new Vector3(1, 0, 0));
			if(Vector3.Angle(Vector3.Scale(cars[0].right, new Vector3(1, 0, 1)), new Vector3(0, 0, 1)) < 90){
				angleY = 360 - angleY;
			}
			angleY = 180 - angleY;
			
			// Map 19 uses the unswapped position mapping above but takes its own rotation offset
			// in the next branch.
			if(currentMap == 04 || currentMap == 05 ||
			   currentMap == 07 || currentMap == 08 || currentMap == 09 || currentMap == 10 ||
			   currentMap == 13 || currentMap == 14 || currentMap == 15 || currentMap == 16 ||
			   currentMap == 20 || currentMap == 21 || currentMap == 22)
			{
				// For example, an angleY of -90 gives 0 + 90 + 180 = 270 degrees about z.
				float localRotation_Z =  0 -angleY +180;
	    		Vector3 localEulerAngles = markerTrans[0].localEulerAngles;
	    		markerTrans[0].localEulerAngles = new Vector3(
					localEulerAngles.x,
					localEulerAngles.y,
					localRotation_Z
					);
			}
			else if(currentMap == 19)
			{
				float localRotation_Z =  0 -angleY;
	    		Vector3 localEulerAngles = markerTrans[0].localEulerAngles;
	    		markerTrans[0].localEulerAngles = new Vector3(
					localEulerAngles.x,
					localEulerAngles.y,
					localRotation_Z
					);
			}
			else
			{
				// The axis-swapped maps add 270, which is 90 degrees more than the unswapped maps
				// add.
				float localRotation_Z =  0 -angleY +270;
	    		Vector3 localEulerAngles = markerTrans[0].localEulerAngles;
	    		markerTrans[0].localEulerAngles = new Vector3(
					localEulerAngles.x,
					localEulerAngles.y,
					localRotation_Z
					);
			}
		}
	}
	
	
	public virtual void initialise(int map)
	{
		print ("++ initialise MiniMap ++");
		print("    - map: "+map);
		
		// Inputs above 5 shift up by one, so 6 becomes 7 and no call ends up with 6. The shifted
		// value drives the texture name, the map lists in Update and the orientation tweaks.
		if(map > 5)
			map++;
		
		currentMap = map;
		
		numCars = 0;
		
		uvs = new Vector2[4] ;
		uvs_default_MiniMap = new Vector2[4] ;
		
		UI_object_MiniMap = gameObject;
		Mesh__MiniMap = (UI_object_MiniMap.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		uvs_default_MiniMap = Mesh__MiniMap.uv;
		
		// These are UV extents from vertex 3 to vertex 0 of the mesh's default UVs.
		uvs_MiniMap_Usize = uvs_default_MiniMap[ 0].x-uvs_default_MiniMap[ 3].x;
		uvs_MiniMap_Vsize = uvs_default_MiniMap[ 0].y-uvs_default_MiniMap[ 3].y;
		
		float offsetU = 0;
		// V shifts by four times the V extent, and U stays put.
		float offsetV = 4*uvs_MiniMap_Vsize;

		uvs[0] = new Vector2 (uvs_default_MiniMap[ 0].x+offsetU , uvs_default_MiniMap[ 0].y+offsetV);
		uvs[1] = new Vector2 (uvs_default_MiniMap[ 1].x+offsetU , uvs_default_MiniMap[ 1].y+offsetV);
		uvs[2] = new Vector2 (uvs_default_MiniMap[ 2].x+offsetU , uvs_default_MiniMap[ 2].y+offsetV);
		uvs[3] = new Vector2 (uvs_default_MiniMap[ 3].x+offsetU , uvs_default_MiniMap[ 3].y+offsetV);
		
		Mesh__MiniMap.uv = uvs;
		
		
		// The name is zero-padded to two digits: 7 gives "MiniMap_Track_07" and 12 gives
		// "MiniMap_Track_12".
		string miniMapName = "MiniMap_Track_"+map;
		if(map < 10)
			miniMapName = "MiniMap_Track_0"+map;
		print("    - miniMapName = "+miniMapName);
		
		// This loads from a Resources folder. If no texture has this name, newTex is null and
		// GetPixels below throws.
		Texture2D newTex = Resources.Load("MiniMaps/"+ miniMapName, typeof(Texture2D)) as Texture2D;
		
		{
			// Pixels are written into the material's existing texture. The loaded image's
			// top-right corner sits 2 pixels in from the texture's top-right. SetPixels needs that
			// texture to be readable and large enough.
			Texture2D texture = UI_object_MiniMap.renderer.material.mainTexture as Texture2D;
			
			
			Color[] pix = newTex.GetPixels(0);
			
			texture.SetPixels(
				(texture.width-newTex.width)-2,
				(texture.height-newTex.height)-2,
				newTex.width,newTex.height, pix, 0 );
			
			// Apply(false) uploads the change without recalculating mipmaps.
			texture.Apply(false);
		}
		
		
		// These objects are found by name, so the scene must contain them.
		mapCorner_TL = GameObject.Find("UI_hud_MiniMap_ExtentsTopLeft").transform;
		mapCorner_BR = GameObject.Find("UI_hud_MiniMap_ExtentsBottomRight").transform;
		
		sceneCorner_TL = GameObject.Find("SceneTopLeft").transform;
		sceneCorner_BR = GameObject.Find("SceneBottomRight").transform;
		
		marker = new GameObject[Consts.MAX_NUM_CARS];
		markerTrans = new Transform[Consts.MAX_NUM_CARS];
		cars = new Transform[Consts.MAX_NUM_CARS];
		
		// Slot 0 is the player marker. Slot i from 1 upward uses the object named Marker(i+1), so
		// slot 1 finds "UI_hud_MiniMap_Marker2".
		marker[0] = GameObject.Find("UI_hud_MiniMap_PlayerMarker");
		markerTrans[0] = marker[0].transform;
		marker[0].active = false;
		
		for(int i=1; i < Consts.MAX_NUM_CARS; i++)
		{
			marker[i] = GameObject.Find("UI_hud_MiniMap_Marker"+(i+1));
			markerTrans[i] = marker[i].transform;
			marker[i].active = false;
		}
		
		localPlayerMarked = false;
		
		// Rotate adds to the current z rotation of the orientation marker, and only these adjusted
		// map numbers get a turn.
		if(map == 7)
			GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * -22.0f);
		else if(map == 10)
			GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * -14.0f);
		else if(map == 16)
			GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * 18.0f);
		else if(map == 20)
			GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * 6.0f);
			else if(map == 22)
			GameObject.Find("UI_hud_MiniMap_MarkerMapOrientation").transform.Rotate(Vector3.forward * -30.0f);
		
		
		mapWidth = mapCorner_BR.position.x-mapCorner_TL.position.x;
		// If BR sits below TL, this is negative, which flips the sign of the Y mapping in Update.
		mapHeight = mapCorner_BR.position.y-mapCorner_TL.position.y;
	}
	
	
	/// <summary>
	/// The local player always takes slot 0. Other cars take slot numCars if the player is already
	/// linked, or numCars+1 otherwise, which keeps slot 0 free. Example: AI, AI, player, AI go to
	/// slots 1, 2, 0, 3. Slots run up to Consts.MAX_NUM_CARS - 1.
	/// </summary>
	public virtual void linkCarToMiniMap(int car, Transform tf, bool localPlayer)
	{
		if(localPlayer == true)
		{
			cars[0] = tf;
			marker[0].active = true;
			localPlayerMarked = true;
		}
		else
		{
			if(localPlayerMarked == true)
			{
				cars[numCars] = tf;
				marker[numCars].active = true;
			}
			else
			{
				cars[numCars+1] = tf;
				marker[numCars+1].active = true;
			}
		}
		
		numCars++;
	}
}
