/*
 * Three xUnit facts reset the engine host and drive frames through it: one takes and returns
 * prefab copies through the static pool, one samples a mesh's UVs while a flipbook runs, and one
 * moves Walker objects by their own delta time, then removes a collider and event listeners.
 */
using UnityEngine;
using Xunit;

// L9 prefab pools, L10 mesh UV flipbook, L11 InsaneMonoBehaviour's own time scale, components and events.
public class InsaneTests
{
	/// <summary>
	/// An empty component that marks pool copies, so the test can cast what the pool hands out and
	/// count the copies in the scene.
	/// </summary>
	class Marker : MonoBehaviour {}

	class Walker : InsaneMonoBehaviour
	{
		public override void Update()
		{
			base.Update();
			// Each frame adds the object's own delta time to x, so x sums the scaled time that has
			// passed for it.
			myTransform.position += new Vector3(myDeltaTime, 0, 0);
		}
	}

	[Fact]
	public void PoolHandsOutPrefabCopiesTakesThemBackForReuseAndGrowsWhenDry()
	{
		EngineHost.Reset();
		GameObject prefab = EngineHost.MakePrefab(new GameObject("New_Prefab"));
		prefab.AddComponent<Marker>();
		GameObject go = new GameObject("Pool");
		// The object stays inactive until its list is set, because Unity runs Awake only once the
		// object becomes active.
		go.SetActive(false);
		InsaneBufferedObject entry = new InsaneBufferedObject();
		entry.prefab = prefab;
		entry.bufferStartSize = 1;
		entry.bufferStep = 2;
		go.AddComponent<InsaneBufferedInstantiator>()._objectList = new[] { entry };
		go.SetActive(true);
		InsaneBufferedInstantiator.CreateBuffer();

		Marker a = (Marker)InsaneBufferedInstantiator.Instantiate(EnumPrefabs.New_Prefab, new Vector3(1, 2, 3), Quaternion.identity, typeof(Marker));
		// With a start size of 1 the first call took the only copy, so this call makes the pool
		// grow by bufferStep, adding 2 more.
		Marker b = (Marker)InsaneBufferedInstantiator.Instantiate(EnumPrefabs.New_Prefab, Vector3.zero, Quaternion.identity, typeof(Marker));
		Assert.True(a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy);
		Assert.NotSame(a, b);
		Assert.Equal(new Vector3(1, 2, 3), a.transform.position);

		InsaneBufferedInstantiator.RecicleObject(EnumPrefabs.New_Prefab, a.gameObject);
		Assert.False(a.gameObject.activeInHierarchy);
		Marker c = (Marker)InsaneBufferedInstantiator.Instantiate(EnumPrefabs.New_Prefab, Vector3.one, Quaternion.identity, typeof(Marker));
		Assert.Same(a, c);
		Assert.True(c.gameObject.activeInHierarchy);
		Assert.Equal(3, System.Linq.Enumerable.Count(EngineHost.AllObjects, o => o.GetComponent<Marker>() != null));   // 1 at start, 2 grown
		Gui.AssertNoErrors();
	}

	[Fact]
	public void UVAnimationStepsThroughTheSheetCellsAtItsRateAndLoops()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("Flipbook");
		go.SetActive(false);
		MeshFilter filter = go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		WorldUVAnimation anim = go.AddComponent<WorldUVAnimation>();
		anim.meshFilter = filter;
		anim.totalFrames = 4;
		anim.lines = anim.columns = anim.textureTotalLines = anim.textureTotalColumns = 2;
		anim.loop = anim.automatic = true;
		anim.fps = 10;
		go.SetActive(true);

		// The quad's top corner at UV (0, 1) walks the 2x2 cells: along the top row, the bottom row, back.
		Vector2[] cells = new Vector2[5];
		EngineHost.Step();
		cells[0] = filter.mesh.uv[3];
		// At 10 fps a cell lasts 0.1 s, so running 0.15 s and then 0.1 s each time samples halfway
		// between cell switches.
		EngineHost.Run(0.15f);
		for (int i = 1; i < 5; i++)
		{
			cells[i] = filter.mesh.uv[3];
			EngineHost.Run(0.1f);
		}
		Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0.5f, 1), new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0, 1) }, cells);
		Assert.True(go.GetComponent<MeshRenderer>().enabled);
		Gui.AssertNoErrors();
	}

	[Fact]
	public void OwnTimeScaleSlowsAndPausesOneObjectItsColliderGoesAndRecicleDropsItsListeners()
	{
		EngineHost.Reset();
		GameObject g = new GameObject("normal");
		g.AddComponent<BoxCollider>();
		Walker normal = g.AddComponent<Walker>();
		Walker slow = new GameObject("slow").AddComponent<Walker>();
		slow.myTimeScale = 0.5f;
		// At scale 0.5 the slow walker covers half the distance: 0.5 after 1 s, against 1 for the
		// normal one.
		EngineHost.Run(1f);
		Assert.Equal(1f, normal.transform.position.x, 3);
		Assert.Equal(0.5f, slow.transform.position.x, 3);
		slow.PauseMe();
		EngineHost.Run(1f);
		Assert.Equal(0.5f, slow.transform.position.x, 3);
		slow.ResumeMe();
		// The paused second added nothing, so resuming for 1 s takes x from 0.5 to 1.
		EngineHost.Run(1f);
		Assert.Equal(1f, slow.transform.position.x, 3);

		normal.DestroyComponent(typeof(Collider));
		// Unity destroys components at the end of the frame, so the check waits one step.
		EngineHost.Step();
		Assert.True(g.GetComponent<Collider>() == null);

		int heard = 0;
		slow.AddEventListener("L11.a", e => heard++);
		slow.AddEventListener("L11.b", e => heard++);
		slow.Recicle();
		normal.DispatchEvent(new InsaneEvent("L11.a"));
		normal.DispatchEvent(new InsaneEvent("L11.b"));
		Assert.Equal(0, heard);
		Gui.AssertNoErrors();
	}
}
