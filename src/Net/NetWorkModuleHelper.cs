/*
 * Unity component that passes each frame's Update and its OnDestroy to the TcpHelper singleton,
 * which drives every TCP connection.
 */
using UnityEngine;

namespace Net
{
	public class NetWorkModuleHelper : SingletonForMono<NetWorkModuleHelper>
	{
		private void Update()
		{
			LSingleton<TcpHelper>.Instance.Update();
		}

		private void OnDestroy()
		{
			LSingleton<TcpHelper>.Instance.OnDestroy();
		}
	}
}
