/*
 * Explicit numbers fix each category's int value, so reordering members keeps the values. Unknown
 * is 0, which is what an unset field of this type holds.
 */
namespace GalroZo.Shared.Models;

public enum PiiCategory
{
    Unknown = 0,
    Email = 1,
    MobileNumber = 2,
    Aadhaar = 3,
    PAN = 4,
    Passport = 5,
    DrivingLicence = 6,
    VoterId = 7,
    BankAccount = 8,
    IFSC = 9,
    UPI = 10,
    CreditCard = 11,
    DateOfBirth = 12,
    Address = 13,
    PersonName = 14,
    MedicalRecordNumber = 15,
    HealthInformation = 16,
    EmployeeId = 17,
    CustomerId = 18,
    InsuranceNumber = 19,
    BiometricInformation = 20,
    AbhaNumber = 21
}
