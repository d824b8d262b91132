/*
 * Singleton controller for the Master/SuccessPointGrade table. With a private constructor and a
 * static readonly instance, GetInstance is the only way in and always returns the same object.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterSuccessPointGradeController : SOTableController<SuccessPointGrade, SuccessPointGradeContainer>
    {
        MasterSuccessPointGradeController()
        {
        }

        private static readonly MasterSuccessPointGradeController instance = new MasterSuccessPointGradeController();

        protected override string ResourcePath
        {
            get
            {
                return "Master/SuccessPointGrade";
            }
        }

        public static MasterSuccessPointGradeController GetInstance()
        {
            return instance;
        }
    }

}
