namespace Scene
{
    //宠物
    class RdrPet : BaseRdrActor
    {
    }
}
