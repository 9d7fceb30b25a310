namespace GAPI
{
	//list is a List<Achievement> or a List<Unlockable>
	public delegate void GAPIAchievementsHandler(object list);
}
