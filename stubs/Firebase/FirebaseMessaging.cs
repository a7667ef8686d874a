// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): topic subscriptions kept in a set;
// SubscribedTopics (stand-in only) shows them.
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		static readonly HashSet<string> topics = new HashSet<string>();

		// Stand-in only: the topics this app is subscribed to.
		public static IReadOnlyCollection<string> SubscribedTopics
		{
			get { return topics; }
		}

		public static void Subscribe(string topic)
		{
			topics.Add(topic);
		}

		public static void Unsubscribe(string topic)
		{
			topics.Remove(topic);
		}
	}
}
