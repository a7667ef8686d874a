// Stand-in for Firebase Analytics (Firebase.Analytics): the game's scripts import the namespace only,
// so it holds an empty class.
namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
	}
}
