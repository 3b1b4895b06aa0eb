using UnityEngine;

static partial class Scenes
{
	// The CharacterModelManager root with the 16 character prefabs (one a ModelNum) and the light that it turns.
	static CharacterModelManager CharacterManager()
	{
		GameObject root = Obj("CharacterModelManager");
		CharacterModelManager manager = root.AddComponent<CharacterModelManager>();
		for (int i = 0; i < (int)Player2.ModelNum.ModelNum; i++)
		{
			Set(manager, "charaModel" + i.ToString("D2"), CharacterPrefab(i));
		}
		GameObject light = Obj("Directional Light", root);
		light.transform.localEulerAngles = new Vector3(50f, -30f, 0f);
		Set(manager, "lightObj", light);
		return manager;
	}

	// A runner prefab `CharaNN`: Player2 and a CharacterController on the root (layer Default: none of Player2's ground and obstacle rays
	// look at it); the model `pcNN` with the Animator (controller "Runner") and the parts that Player2 finds by name; the menu, game,
	// catch-demo and result cameras; the swim particles; the child trigger tagged Player that the other runners push against.
	static GameObject CharacterPrefab(int model)
	{
		string pc = "pc" + model.ToString("D2");
		GameObject root = Engine.Prefab("Chara" + model.ToString("D2"));
		CharacterController controller = root.AddComponent<CharacterController>();
		controller.center = new Vector3(0f, 0.9f, 0f);
		controller.radius = 0.3f;
		controller.height = 1.8f;
		Player2 player = root.AddComponent<Player2>();

		GameObject body = Obj(pc, root);
		body.AddComponent<Animator>().controllerName = "Runner";
		Part("hair", body, 1);
		Renderer face = Part("body", body, 2);
		Part("hand_00", body, 1);
		Part("hand_01", body, 1).gameObject.SetActive(false);
		GameObject koshi = Obj("koshi1", body);
		koshi.transform.localPosition = new Vector3(0f, 0.9f, 0f);
		GameObject hand = Obj("hand_L", koshi);
		hand.transform.localPosition = new Vector3(-0.3f, 0.3f, 0.2f);

		GameObject menuCamera = Obj("PlayerMenuCamera", root);
		menuCamera.AddComponent<Camera>();
		menuCamera.transform.localPosition = new Vector3(0.6f, 1.1f, 3.2f);
		menuCamera.transform.localEulerAngles = new Vector3(5f, 180f, 0f);
		GameObject gameCamera = Obj("PlayerGameCamera", root);
		gameCamera.AddComponent<Camera>();
		gameCamera.transform.localPosition = new Vector3(0f, 1.8f, -2f);
		Obj("PlayerDemoAnimCamera", root, false).AddComponent<Camera>();
		GameObject resultCamera = Obj("PlayerResultCamera", root, false);
		resultCamera.AddComponent<Camera>();

		ParticleSystem swim = Obj("SwimSplash", root).AddComponent<ParticleSystem>();
		ParticleSystem treadWater = Obj("TreadWaterSplash", root).AddComponent<ParticleSystem>();

		GameObject hit = Obj("HitCheck", root);
		hit.tag = "Player";
		CapsuleCollider trigger = hit.AddComponent<CapsuleCollider>();
		trigger.isTrigger = true;
		trigger.center = new Vector3(0f, 0.9f, 0f);
		trigger.radius = 0.4f;
		trigger.height = 1.8f;

		Set(player, "mStringPCNum", pc);
		Set(player, "modelObj", body);
		Set(player, "faceRenderer", face);
		Set(player, "m_particle0", swim);
		Set(player, "m_particle1", treadWater);
		Set(player, "leftHand", hand.transform);
		Set(player, "mGameCamera", gameCamera);
		Set(player, "mResultCameraObj", resultCamera);
		Set(player, "mUseExcelData", true);
		Set(player, "mFlagCatchRang", new Player2.FlagCatchRang());
		// The run speeds at which the run turns from walk to dush_low, dush and dush_hight.
		Set(player, "mDushMotionRate", new float[] { 0.3f, 0.6f, 0.9f, 1.2f });
		// The turn when getting up: toward the side that the player tilts, or a worse one to a random side.
		Set(player, "mStartDushRotate", new float[] { 180f, 160f });
		// The catch demo's camera, a catch type each: dive, running catch, swimming catch.
		player.mDemoCamera = new Player2.DemoAnimCamera[] {
			new Player2.DemoAnimCamera { mDemoCameraPos = new Vector3(1.2f, 1.0f, 2.6f), mDemoCameraAngle = new Vector3(10f, 200f, 0f) },
			new Player2.DemoAnimCamera { mDemoCameraPos = new Vector3(0f, 1.3f, 3.0f), mDemoCameraAngle = new Vector3(10f, 180f, 0f) },
			new Player2.DemoAnimCamera { mDemoCameraPos = new Vector3(0f, 1.0f, 3.0f), mDemoCameraAngle = new Vector3(5f, 180f, 0f) },
		};
		// The result camera's moves: won (closing in, then round), lost (pulling back).
		player.mResultCameraMove = new Player2.ResultCameraMove[] {
			new Player2.ResultCameraMove { move = new Player2.MoveCamera[] {
				new Player2.MoveCamera { StartPos = new Vector3(0f, 1.2f, 4f), StartAngle = new Vector3(5f, 180f, 0f), EndPos = new Vector3(0f, 1.4f, 2.5f), EndAngle = new Vector3(10f, 180f, 0f), MoveTime = 1.5f },
				new Player2.MoveCamera { StartPos = new Vector3(1.5f, 1.4f, 2.5f), StartAngle = new Vector3(10f, 210f, 0f), EndPos = new Vector3(-1.5f, 1.4f, 2.5f), EndAngle = new Vector3(10f, 150f, 0f), MoveTime = 2f },
			} },
			new Player2.ResultCameraMove { move = new Player2.MoveCamera[] {
				new Player2.MoveCamera { StartPos = new Vector3(0f, 1.4f, 2.5f), StartAngle = new Vector3(10f, 180f, 0f), EndPos = new Vector3(0f, 2f, 5f), EndAngle = new Vector3(20f, 180f, 0f), MoveTime = 2.5f },
			} },
		};
		return root;
	}

	// A mesh part of the model with its materials.
	static Renderer Part(string name, GameObject parent, int materials)
	{
		SkinnedMeshRenderer renderer = Obj(name, parent).AddComponent<SkinnedMeshRenderer>();
		Material[] list = new Material[materials];
		for (int i = 0; i < materials; i++)
		{
			list[i] = new Material((Shader)null) { name = name + i.ToString("D2") };
		}
		renderer.sharedMaterials = list;
		return renderer;
	}
}
