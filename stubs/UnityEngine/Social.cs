// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser (Unity engine): the
// local user is the one the active platform (PlayGamesPlatform.Activate) provides.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate(System.Action<bool> cb);
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		internal static ILocalUser s_localUser;

		public static ILocalUser localUser
		{
			get { return s_localUser; }
		}
	}
}
