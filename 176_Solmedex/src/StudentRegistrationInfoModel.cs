/*
 * Bundles a RegistrationStudent, a RegistrationPrices and an Edu_Class as three single objects.
 * Each is created non-null by the constructor.
 */
using QuameTia;

public class StudentRegistrationInfoModel
{
    public StudentRegistrationInfoModel()
    {
        Data = new RegistrationStudent();
        Prices = new RegistrationPrices();
        ClassData = new Edu_Class();
    }
    public RegistrationStudent Data { get; set; }
    public RegistrationPrices Prices { get; set; }
    public Edu_Class ClassData { get; set; }
}
