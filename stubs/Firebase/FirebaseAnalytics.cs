// Stand-in for Firebase Analytics (Firebase.Analytics): the game's scripts import the namespace only,
// so it is empty.
namespace Firebase.Analytics
{
}
