-- Database WelbeNia for the attendance reports page: its user, tables and the procedure
-- AllAttendanceReportsProcedure that fills every list. Safe to run again on a database that has them.
CREATE DATABASE IF NOT EXISTS WelbeNia;
CREATE USER IF NOT EXISTS 'campus'@'localhost' IDENTIFIED BY 'campus';
GRANT ALL ON WelbeNia.* TO 'campus'@'localhost';
USE WelbeNia;

CREATE TABLE IF NOT EXISTS AcademicYear (AcademicYear INT PRIMARY KEY, AcademicYear1 VARCHAR(20) NOT NULL);
CREATE TABLE IF NOT EXISTS University (UniversityId INT PRIMARY KEY, UniversityName VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS Institute (InstituteId INT PRIMARY KEY, InstAlias VARCHAR(50) NOT NULL,
    UniversityId INT NOT NULL REFERENCES University (UniversityId));
CREATE TABLE IF NOT EXISTS Stream (StreamID INT PRIMARY KEY, StreamShortName VARCHAR(50) NOT NULL,
    InstituteId INT NOT NULL REFERENCES Institute (InstituteId));
CREATE TABLE IF NOT EXISTS Semester (SemesterID INT PRIMARY KEY, SemesterName VARCHAR(50) NOT NULL,
    StreamID INT NOT NULL REFERENCES Stream (StreamID));
CREATE TABLE IF NOT EXISTS Class (ClassID INT PRIMARY KEY, ClassName VARCHAR(50) NOT NULL,
    AcademicYear INT NOT NULL REFERENCES AcademicYear (AcademicYear),
    StreamID INT NOT NULL REFERENCES Stream (StreamID),
    SemesterID INT NOT NULL REFERENCES Semester (SemesterID));
CREATE TABLE IF NOT EXISTS Employee (Empcode VARCHAR(20) PRIMARY KEY, EmpName VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS Subject (SubjectID INT PRIMARY KEY, SubjectShortName VARCHAR(50) NOT NULL);
-- One row a lecture: on this date this teacher took this subject with this class.
CREATE TABLE IF NOT EXISTS Attendance (AttendanceDate DATE NOT NULL,
    ClassID INT NOT NULL REFERENCES Class (ClassID),
    SubjectID INT NOT NULL REFERENCES Subject (SubjectID),
    Empcode VARCHAR(20) NOT NULL REFERENCES Employee (Empcode),
    PRIMARY KEY (AttendanceDate, ClassID, SubjectID, Empcode));
-- The four reports that the page's print button knows, by ID.
CREATE TABLE IF NOT EXISTS Report (ID INT PRIMARY KEY, Names VARCHAR(100) NOT NULL);
INSERT IGNORE INTO Report VALUES (1, 'Employee Wise Attendance Report'), (2, 'Subject Wise Attendance Report'),
    (3, 'Daily Attendance Summary'), (4, 'Attendance Summary Report Periodwise');

-- Each attendance row with every level it belongs to.
CREATE OR REPLACE VIEW ClassAttendance AS
SELECT a.AttendanceDate, a.Empcode, a.SubjectID, c.ClassID, c.AcademicYear, c.SemesterID, s.StreamID,
    i.InstituteId, i.UniversityId
FROM Attendance a
JOIN Class c ON c.ClassID = a.ClassID
JOIN Stream s ON s.StreamID = c.StreamID
JOIN Institute i ON i.InstituteId = s.InstituteId;

DELIMITER //
-- CSV parameters are lists of ids; 1900-01-01 (or NULL) for a date means no bound on that side.
CREATE OR REPLACE PROCEDURE AllAttendanceReportsProcedure(IN Flag VARCHAR(50), IN AcademicYearCSV TEXT,
    IN UniversityIdCSV TEXT, IN InstituteIdCSV TEXT, IN StreamIDCSV TEXT, IN SemesterIDCSV TEXT,
    IN ClassID TEXT, IN EmpcodeCSV TEXT, IN Fdate DATE, IN Tdate DATE)
BEGIN
    DECLARE FromDate DATE DEFAULT IF(IFNULL(Fdate, '1900-01-01') = '1900-01-01', '1000-01-01', Fdate);
    DECLARE ToDate DATE DEFAULT IF(IFNULL(Tdate, '1900-01-01') = '1900-01-01', '9999-12-31', Tdate);
    IF Flag = 'SelectReport' THEN
        SELECT r.ID, r.Names FROM Report r ORDER BY r.ID;
    ELSEIF Flag = 'SelectAcadamicYear' THEN
        SELECT y.AcademicYear, y.AcademicYear1 FROM AcademicYear y ORDER BY y.AcademicYear;
    ELSEIF Flag = 'SelectUniversity' THEN
        SELECT DISTINCT u.UniversityId, u.UniversityName FROM University u
        JOIN ClassAttendance a ON a.UniversityId = u.UniversityId
        WHERE a.AttendanceDate BETWEEN FromDate AND ToDate ORDER BY u.UniversityName;
    ELSEIF Flag = 'SelectInstitute' THEN
        SELECT DISTINCT i.InstituteId, i.InstAlias FROM Institute i
        JOIN ClassAttendance a ON a.InstituteId = i.InstituteId
        WHERE FIND_IN_SET(a.UniversityId, UniversityIdCSV) AND a.AttendanceDate BETWEEN FromDate AND ToDate
        ORDER BY i.InstAlias;
    ELSEIF Flag = 'SelectStream' THEN
        SELECT DISTINCT s.StreamID, s.StreamShortName FROM Stream s
        JOIN ClassAttendance a ON a.StreamID = s.StreamID
        WHERE FIND_IN_SET(a.InstituteId, InstituteIdCSV) AND a.AttendanceDate BETWEEN FromDate AND ToDate
        ORDER BY s.StreamShortName;
    ELSEIF Flag = 'SelectSemester' THEN
        SELECT DISTINCT m.SemesterID, m.SemesterName FROM Semester m
        JOIN ClassAttendance a ON a.SemesterID = m.SemesterID
        WHERE FIND_IN_SET(a.StreamID, StreamIDCSV) AND a.AttendanceDate BETWEEN FromDate AND ToDate
        ORDER BY m.SemesterName, m.SemesterID;
    ELSEIF Flag = 'SelectClass' THEN
        SELECT DISTINCT c.ClassID, c.ClassName FROM Class c
        JOIN ClassAttendance a ON a.ClassID = c.ClassID
        WHERE FIND_IN_SET(a.AcademicYear, AcademicYearCSV) AND FIND_IN_SET(a.StreamID, StreamIDCSV)
            AND FIND_IN_SET(a.SemesterID, SemesterIDCSV) AND a.AttendanceDate BETWEEN FromDate AND ToDate
        ORDER BY c.ClassName;
    -- The page sends this flag as spelled here.
    ELSEIF Flag = 'SelecteEmployees' THEN
        SELECT DISTINCT e.Empcode, e.EmpName FROM Employee e
        JOIN ClassAttendance a ON a.Empcode = e.Empcode
        WHERE FIND_IN_SET(a.ClassID, ClassID) AND FIND_IN_SET(a.AcademicYear, AcademicYearCSV)
            AND FIND_IN_SET(a.StreamID, StreamIDCSV) AND a.AttendanceDate BETWEEN FromDate AND ToDate
        ORDER BY e.EmpName;
    ELSEIF Flag = 'SelectSubject' THEN
        SELECT DISTINCT b.SubjectID, b.SubjectShortName FROM Subject b
        JOIN ClassAttendance a ON a.SubjectID = b.SubjectID
        WHERE FIND_IN_SET(a.Empcode, EmpcodeCSV) AND FIND_IN_SET(a.AcademicYear, AcademicYearCSV)
            AND FIND_IN_SET(a.StreamID, StreamIDCSV) AND a.AttendanceDate BETWEEN FromDate AND ToDate
        ORDER BY b.SubjectShortName;
    END IF;
END //
DELIMITER ;
