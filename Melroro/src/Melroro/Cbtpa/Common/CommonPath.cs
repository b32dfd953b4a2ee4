using System;
using System.IO;

namespace Melroro.Cbtpa.Common
{
    /// <summary>
    /// Paths of the exam data: the folder CbtpaData beside the program holds ExamPlace.xml
    /// (考点 and its 试室), RoundInf.xml (each room's 场次) and Photo\ (考生照片).
    /// </summary>
    public class CommonPath
    {
        public static string GetDataPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CbtpaData");
        }

        public static string GetExamPlacePath()
        {
            return Path.Combine(GetDataPath(), "ExamPlace.xml");
        }

        public static string GetRoundInfPath()
        {
            return Path.Combine(GetDataPath(), "RoundInf.xml");
        }

        public static string GetExamineePhotoPath(string photoFileName)
        {
            return Path.Combine(Path.Combine(GetDataPath(), "Photo"), "" + photoFileName);
        }
    }
}
