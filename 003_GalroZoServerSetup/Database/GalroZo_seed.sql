-- GalroZo seed data. The setup runs this on every click, so each insert skips rows that exist.

INSERT INTO dbo.DiscoveryNormalizationType (NormalizationType)
SELECT 'None'
WHERE NOT EXISTS (SELECT 1 FROM dbo.DiscoveryNormalizationType WHERE NormalizationType = 'None');
GO

INSERT INTO dbo.DiscoveryValidationType (ValidationType)
SELECT 'None'
WHERE NOT EXISTS (SELECT 1 FROM dbo.DiscoveryValidationType WHERE ValidationType = 'None');
GO

-- Full hides the whole value, Partial keeps its last four characters, None keeps it as found.
INSERT INTO dbo.DiscoveryMaskingType (MaskingType)
SELECT V.MaskingType
FROM
(
    SELECT 'None' AS MaskingType
    UNION ALL SELECT 'Partial'
    UNION ALL SELECT 'Full'
) AS V
WHERE NOT EXISTS (SELECT 1 FROM dbo.DiscoveryMaskingType AS M WHERE M.MaskingType = V.MaskingType);
GO

-- One built-in detector for each PII category.
INSERT INTO dbo.DetectorCatalog
(
    DetectorCatalogId, DetectorCode, DetectorName, Category, DetectionMethod, ValidatorKey,
    DefaultRiskLevel, IsBuiltIn, IsEnabled, Description, CreatedAtUtc, UpdatedAtUtc
)
SELECT NEWID(), V.Code, V.Name, V.Category, 'PatternOnly', NULL, V.Risk, 1, 1, V.Description, SYSUTCDATETIME(), SYSUTCDATETIME()
FROM
(
    SELECT 'EMAIL' AS Code, 'Email Address' AS Name, 'Contact' AS Category, 'Medium' AS Risk, 'E-mail addresses.' AS Description
    UNION ALL SELECT 'MOBILE_NUMBER', 'Mobile Number', 'Contact', 'Medium', 'Indian mobile numbers, with or without +91.'
    UNION ALL SELECT 'AADHAAR', 'Aadhaar Number', 'Government Identifier', 'High', 'Twelve-digit Aadhaar numbers.'
    UNION ALL SELECT 'PAN', 'PAN', 'Government Identifier', 'High', 'Permanent Account Numbers.'
    UNION ALL SELECT 'PASSPORT', 'Passport Number', 'Government Identifier', 'High', 'Indian passport numbers.'
    UNION ALL SELECT 'DRIVING_LICENCE', 'Driving Licence', 'Government Identifier', 'High', 'Indian driving licence numbers.'
    UNION ALL SELECT 'VOTER_ID', 'Voter ID', 'Government Identifier', 'Medium', 'Voter ID (EPIC) numbers.'
    UNION ALL SELECT 'BANK_ACCOUNT', 'Bank Account Number', 'Financial Identifier', 'High', 'Account numbers after an account label.'
    UNION ALL SELECT 'IFSC', 'IFSC Code', 'Financial Identifier', 'Low', 'Bank branch IFSC codes.'
    UNION ALL SELECT 'UPI', 'UPI ID', 'Financial Identifier', 'Medium', 'UPI payment addresses.'
    UNION ALL SELECT 'CREDIT_CARD', 'Credit Card Number', 'Financial Identifier', 'High', 'Sixteen-digit card numbers.'
    UNION ALL SELECT 'DATE_OF_BIRTH', 'Date of Birth', 'Personal Information', 'Medium', 'Dates after a date-of-birth label.'
    UNION ALL SELECT 'ADDRESS', 'Postal Address', 'Contact', 'Low', 'Text after an address label.'
    UNION ALL SELECT 'PERSON_NAME', 'Person Name', 'Personal Information', 'Low', 'Names after a name label.'
    UNION ALL SELECT 'MEDICAL_RECORD_NUMBER', 'Medical Record Number', 'Patient Identifier', 'High', 'Medical record numbers after an MRN label.'
    UNION ALL SELECT 'HEALTH_INFORMATION', 'Health Information', 'Health Identifier', 'High', 'Words that name diagnoses and treatment.'
    UNION ALL SELECT 'EMPLOYEE_ID', 'Employee ID', 'Employee Identifier', 'Low', 'Employee numbers such as EMP-1234.'
    UNION ALL SELECT 'CUSTOMER_ID', 'Customer ID', 'Business Identifier', 'Low', 'Customer numbers such as CUST-12345.'
    UNION ALL SELECT 'INSURANCE_NUMBER', 'Insurance Policy Number', 'Financial Identifier', 'Medium', 'Numbers after a policy label.'
    UNION ALL SELECT 'BIOMETRIC_INFORMATION', 'Biometric Information', 'Personal Information', 'High', 'Words that name biometric data.'
    UNION ALL SELECT 'ABHA_NUMBER', 'ABHA Number', 'Health Identifier', 'High', 'Fourteen-digit ABHA health IDs.'
) AS V
WHERE NOT EXISTS (SELECT 1 FROM dbo.DetectorCatalog AS C WHERE C.DetectorCode = V.Code);
GO

-- One active rule for each built-in detector, with its category number and regex.
INSERT INTO dbo.DiscoveryDetectionRule
(
    DetectorCatalogId, RuleCode, DisplayName, PiiCategory, RegexPattern, NormalizationType,
    ValidationType, MaskingType, RiskLevel, CountryCode, Priority, IsActive, Description,
    AllowSpaces, AllowHyphen, AllowBrackets, AllowCountryCode, IsChecksumRequired,
    ContextDistance, DetectorVersion, CreatedOnUtc, LastUpdatedOnUtc
)
SELECT
    C.DetectorCatalogId, C.DetectorCode, C.DetectorName, V.PiiCategory, V.RegexPattern, 'None',
    'None', 'Partial', NULL, 'IN', 100, 1, C.Description,
    1, 1, 1, 0, 0,
    50, '1.0', SYSUTCDATETIME(), SYSUTCDATETIME()
FROM
(
    SELECT 'EMAIL' AS Code, 1 AS PiiCategory, '[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}' AS RegexPattern
    UNION ALL SELECT 'MOBILE_NUMBER', 2, '(?<![\d@])(?:\+91[\s-]?)?[6-9]\d{9}(?!\d)'
    UNION ALL SELECT 'AADHAAR', 3, '(?<!\d)[2-9]\d{3}\s?\d{4}\s?\d{4}(?!\d)'
    UNION ALL SELECT 'PAN', 4, '\b[A-Z]{5}[0-9]{4}[A-Z]\b'
    UNION ALL SELECT 'PASSPORT', 5, '\b[A-PR-WY][1-9]\d{5}[1-9]\b'
    UNION ALL SELECT 'DRIVING_LICENCE', 6, '\b[A-Z]{2}[0-9]{2}[\s-]?[0-9]{11}\b'
    UNION ALL SELECT 'VOTER_ID', 7, '\b[A-Z]{3}[0-9]{7}\b'
    UNION ALL SELECT 'BANK_ACCOUNT', 8, '(?i)(?:account|a/c)\s*(?:no\.?|number)?\s*[:#-]?\s*\d{9,18}\b'
    UNION ALL SELECT 'IFSC', 9, '\b[A-Z]{4}0[A-Z0-9]{6}\b'
    UNION ALL SELECT 'UPI', 10, '\b[A-Za-z0-9._-]{2,64}@(?:okaxis|oksbi|okhdfcbank|okicici|ybl|paytm|upi|apl|ibl)\b'
    UNION ALL SELECT 'CREDIT_CARD', 11, '(?<!\d)(?:\d{4}[\s-]?){3}\d{4}(?!\d)'
    UNION ALL SELECT 'DATE_OF_BIRTH', 12, '(?i)(?:dob|date of birth)\s*[:-]?\s*\d{1,2}[/-]\d{1,2}[/-]\d{2,4}'
    UNION ALL SELECT 'ADDRESS', 13, '(?i)address\s*[:-]\s*[^\r\n]{10,100}'
    UNION ALL SELECT 'PERSON_NAME', 14, '(?:Name|NAME)\s*[:-]\s*[A-Z][a-z]+(?:\s[A-Z][a-z]+)+'
    UNION ALL SELECT 'MEDICAL_RECORD_NUMBER', 15, '(?i)\bMRN\s*[:#-]?\s*[A-Z0-9]{6,12}\b'
    UNION ALL SELECT 'HEALTH_INFORMATION', 16, '(?i)\b(?:diagnosis|diabetes|hypertension|HIV|cancer|tuberculosis|prescription)\b'
    UNION ALL SELECT 'EMPLOYEE_ID', 17, '(?i)\bEMP[-_]?\d{4,8}\b'
    UNION ALL SELECT 'CUSTOMER_ID', 18, '(?i)\bCUST[-_]?\d{4,10}\b'
    UNION ALL SELECT 'INSURANCE_NUMBER', 19, '(?i)\b(?:policy|insurance)\s*(?:no\.?|number)\s*[:#-]?\s*[A-Z0-9/-]{6,20}'
    UNION ALL SELECT 'BIOMETRIC_INFORMATION', 20, '(?i)\b(?:fingerprint|iris scan|retina scan|face template|biometric)\b'
    UNION ALL SELECT 'ABHA_NUMBER', 21, '(?<!\d)\d{2}-\d{4}-\d{4}-\d{4}(?!\d)'
) AS V
INNER JOIN dbo.DetectorCatalog AS C
    ON C.DetectorCode = V.Code
WHERE NOT EXISTS (SELECT 1 FROM dbo.DiscoveryDetectionRule AS R WHERE R.RuleCode = V.Code);
GO

-- The package that agents download; its rules are every active rule of an enabled detector.
INSERT INTO dbo.DetectorPackages (DetectorPackageId, VersionNumber, RuleCount, PackageStatus, PublishedAtUtc, CreatedAtUtc)
SELECT NEWID(), '1.0', 21, 'Published', SYSUTCDATETIME(), SYSUTCDATETIME()
WHERE NOT EXISTS (SELECT 1 FROM dbo.DetectorPackages WHERE PackageStatus = 'Published');
GO
