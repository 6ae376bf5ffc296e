using UnityEngine;

/// <summary>What the asset database holds for Resources.Load: the animator controllers.</summary>
public static class Assets
{
    public static void Register()
    {
        // The character's controller for each skin (SkinManager loads "HugMonAni/HugMonType" + skin id).
        for (int skin = 0; skin < 4; skin++)
            Resources.Register("HugMonAni/HugMonType" + skin, new RuntimeAnimatorController("HugMonType" + skin)
                .AddState("Idle").AddState("Ready").AddState("Flying").AddState("Hug"));
        // Each pet's controller (HeartPetManager loads "PetAni/Pet" + (id - 1)): idle, then a walk, then idle again.
        for (int pet = 0; pet < 5; pet++)
            Resources.Register("PetAni/Pet" + pet, new RuntimeAnimatorController("Pet" + pet)
                .AddState("Idle", new PetIdleBehaviour())
                .AddState("Move", new PetMoveBehaviour { MovingRange = new Vector2(-8f, 8f) }));
    }
}
