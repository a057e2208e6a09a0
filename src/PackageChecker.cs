/*
 * Reports whether an Android app with an exact package name is installed, by walking the list from
 * PackageManager.getInstalledApplications through Unity's Java bridge. CheckInstalledPackage
 * fetches the current activity's package manager and the application list once, then asks
 * GetPackageName for each entry's packageName field and stops at the first case-sensitive match.
 * Each method attaches the thread to the JVM and wraps its work in its own JNI local frame, so
 * references made for each entry are freed as the loop goes. Any Java or bridge exception ends in
 * false or an empty name rather than propagating.
 */
using UnityEngine;
using System;
namespace Saga
{
    public class PackageChecker
    {

        public PackageChecker()
        {
        }

        public bool CheckInstalledPackage(string _packageName)
        {
            bool flg = false;

            AndroidJNI.AttachCurrentThread();
            AndroidJNI.PushLocalFrame(0);
            try
            {
                using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (var currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                using (var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
                using (var applicationInfoList = packageManager.Call<AndroidJavaObject>("getInstalledApplications", 0))
                {
                    int max = applicationInfoList.Call<int>("size");

                    for (int i = 0; i < max; i++)
                    {

                        string packageName = GetPackageName(applicationInfoList, i);

                        if (string.IsNullOrEmpty(packageName) == false)
                        {
                            if (packageName.Equals(_packageName))
                            {
                                flg = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                AndroidJNI.PopLocalFrame(IntPtr.Zero);
            }

            return flg;
        }

        private string GetPackageName(AndroidJavaObject _applicationInfoList, int _index)
        {
            string packageName = string.Empty;

            AndroidJNI.AttachCurrentThread();
            AndroidJNI.PushLocalFrame(0);
            try
            {
                using (var applicationInfo = _applicationInfoList.Call<AndroidJavaObject>("get", _index))
                {

                    packageName = applicationInfo.Get<string>("packageName");

                }
            }
            catch (Exception)
            {
                // An empty name makes CheckInstalledPackage skip this entry, and the finally block
                // still pops the frame.
                return string.Empty;
            }
            finally
            {
                AndroidJNI.PopLocalFrame(IntPtr.Zero);
            }

            return packageName;
        }
    }
}
