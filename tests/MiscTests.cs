using TMPro;
using UnityEngine;
using Xunit;

// Sound, screen layouts, the moving parts and the tester's tools (cheats, ads, analytics).
public class MiscTests
{
    // The parts whose object the code does not name, each on an object of its own, and a
    // background layer: each moves (or fills) its object as time passes.
    [Fact]
    public void MovingPartsEachMoveTheirObject()
    {
        Engine.Reset();
        Scenes.Register();

        DALVIVAN_RattleMovement rattle = Build.Obj<DALVIVAN_RattleMovement>("Rattle");
        Build.Set(rattle, "transition", new AnimationCurve(new Keyframe(-2f, -1f), new Keyframe(2f, 1f)));
        Build.Set(rattle, "speed", 1f);
        Build.Set(rattle, "strength", 1f);
        DALVIVAN_ScaleAnimation scale = Build.Obj<DALVIVAN_ScaleAnimation>("Scale");
        Build.Set(scale, "nextScale", 0.5f);
        DALVIVAN_SimpleRotation spin = Build.Obj<DALVIVAN_SimpleRotation>("Spin");
        Build.Set(spin, "rotationSpeed", 90f);
        Rotate rotate = Build.Obj<Rotate>("Rotate");
        DALVIVAN_CharacterTalking talking = Build.Obj<DALVIVAN_CharacterTalking>("Talking");
        DALVIVAN_PerlinMovement hover = Build.Obj<DALVIVAN_PerlinMovement>("Hover");
        Build.Set(hover, "horizontalMultiplier", 4f);
        Build.Set(hover, "verticalMultiplier", 4f);
        GameObject dash = Build.Obj("Dash");
        dash.AddComponent<DALVIVAN_PerlinMovement>();
        dash.AddComponent<DALVIVAN_Dash>();
        TextMeshProUGUI version = Build.Text("Version", null);
        version.gameObject.AddComponent<DALVIVAN_ShowVersion>();
        GameObject target = Build.Obj("Target");
        target.transform.position = new Vector3(100f, 50f, 0f);
        GameObject arrow = Build.Obj("Arrow");
        arrow.AddComponent<DALVIVAN_LinearMovement>();
        DALVIVAN_LookAtElement look = arrow.AddComponent<DALVIVAN_LookAtElement>();
        Build.Set(look, "target", target.transform);
        Build.Set(look, "direction", DALVIVAN_LookAtElement.DIRECTION.RIGHT);
        GameObject layer = Object.Instantiate(Build.Prefab("BG Back"));
        Transform piece0 = layer.transform.GetChild(0);
        Transform piece1 = layer.transform.GetChild(1);

        Engine.Step();
        Assert.Equal("v" + Application.version, version.text);
        // Placed 100 to the right of its target, and already starting its bob.
        Assert.InRange(arrow.transform.position.x, 200f, 203f);
        Assert.Equal(50f, arrow.transform.position.y, 2);
        Assert.Equal(270f, arrow.transform.eulerAngles.z, 2);
        float rattleY = rattle.transform.localPosition.y;
        Vector3 hoverAt = hover.transform.localPosition;

        Engine.Run(0.5f);
        Assert.NotEqual(rattleY, rattle.transform.localPosition.y);
        Assert.True(scale.transform.localScale.x > 1.1f);
        Assert.True(hover.transform.localPosition != hoverAt);
        Assert.True(arrow.transform.position.x > 205f);
        Assert.Equal(50f, arrow.transform.position.y, 2);
        // Unscaled: delta 6 + 3 swings to 3 degrees.
        Assert.Equal(3f, talking.transform.eulerAngles.z, 0);

        Engine.Run(0.6f);
        Assert.True(dash.transform.localPosition.x < -0.5f);
        Assert.Equal(90f * Time.time, spin.transform.eulerAngles.z, 1);
        Assert.Equal(100f * Time.time, rotate.transform.eulerAngles.y, 1);

        // The pieces scroll left at the layer's speed; once the second reaches -5 the first jumps
        // beside it.
        Engine.Run(23f);
        Assert.True(piece1.position.x <= -4f && piece1.position.x > -5f);
        Assert.True(piece0.position.x < piece1.position.x);
        Engine.Run(1f);
        Assert.Equal(piece1.position.x + 20f, piece0.position.x, 3);
        Assert.Empty(Engine.Errors);
    }
}
