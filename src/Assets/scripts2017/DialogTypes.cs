namespace DialogTypes
{
}
