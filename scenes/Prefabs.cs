// The prefabs that the game data names: the characters' car and avatar, a boss's car, and the chapters' background layers. No art: each piece is a blank named placeholder.
using Spine.Unity;
using UnityEngine;

public static partial class Scenes
{
    // Triggers the game sends to an avatar's Animator, each entering the Spine animation of that name.
    private static readonly string[] AvatarStates = { "Idle", "H1", "H2", "H3", "H4", "H5", "Hurt", "Idle Reward", "Idle Stunt" };

    private static void RegisterPrefabs()
    {
        Resources.AddPrefab("Car", Car);
        Resources.AddPrefab("Avatar", Avatar);
        Resources.AddPrefab("Boss Car", BossCar);
        foreach (string layer in new[] { "BG Back", "BG Middle", "BG Front", "FG" })
        {
            string name = layer;
            Resources.AddPrefab(name, () => Background(name));
        }
    }

    private static GameObject Car()
    {
        GameObject car = Build.Obj("Car");
        car.AddComponent<SpriteRenderer>().sprite = Build.Sprite("Car");
        Build.Obj("Avatar", car.transform);
        return car;
    }

    private static GameObject Avatar()
    {
        GameObject avatar = Build.Obj("Avatar");
        Animate(avatar);
        return avatar;
    }

    // A boss rides no separate avatar: its car plays the avatar's animations itself, and its
    // "Avatar" child, which the boss's "Hurt" goes to, has an Animator of its own.
    private static GameObject BossCar()
    {
        GameObject car = Build.Obj("Boss Car");
        car.AddComponent<SpriteRenderer>().sprite = Build.Sprite("Boss Car");
        Animate(car);
        Animate(Build.Obj("Avatar", car.transform));
        return car;
    }

    // A Spine model whose Animator enters the animation of each trigger's name.
    private static void Animate(GameObject model)
    {
        model.AddComponent<SkeletonAnimation>();
        model.AddComponent<MeshRenderer>();
        Animator animator = model.AddComponent<Animator>();
        foreach (string state in AvatarStates)
        {
            animator.AddState(state, new SpineAnimatorScript { animationName = state, speed = 1f });
        }
    }

    // A layer of two pieces side by side that DALVIVAN_BGLayerManager scrolls.
    private static GameObject Background(string name)
    {
        GameObject layer = Build.Obj(name);
        GameObject[] pieces = new GameObject[2];
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i] = Build.Obj("Piece", layer.transform);
            SpriteRenderer renderer = pieces[i].AddComponent<SpriteRenderer>();
            renderer.sprite = Build.Sprite(name);
            renderer.bounds.size = new Vector3(20f, 10f, 0f);
            pieces[i].transform.localPosition = new Vector3(20f * i, 0f, 0f);
        }
        DALVIVAN_BGLayerManager manager = layer.AddComponent<DALVIVAN_BGLayerManager>();
        Build.Set(manager, "layerPieces", pieces);
        Build.Set(manager, "speed", name == "FG" ? 4f : 1f);
        Build.Set(manager, "isForeGround", name == "FG");
        return layer;
    }
}
