namespace ArmyProject
{
}
