// Stand-in for the game's web API server: its data, in memory and computed from the requests (schools, teachers and their
// groups from the seed or the requests, students, progress records and the leaderboards built from them). One lock guards it
// all; each method answers one request's JSON, with the field names and status/type values that RequestsManager reads.
// Names, emails and class codes match case-insensitively, as the real server's database does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    public sealed class Store
    {
        sealed class School { public int id; public string name; }
        sealed class Teacher { public int id; public string email, password, full_name, privilege; public int organization_id; }
        sealed class Group { public int id; public string alias, code; public int teacher_id, school_id; }
        sealed class Record { public int id, group_id, points; public string app_game_id, lesson, session_hash, data; public DateTime date; }

        sealed class Student
        {
            public int id, coins, is_active = 1;
            public string user_name, password, avatar;
            public readonly List<(int feature, int variation)> purchases = new List<(int, int)>();
        }

        sealed class SeedFile { public List<SeedSchool> schools { get; set; } }
        sealed class SeedSchool { public string name { get; set; } public List<SeedTeacher> teachers { get; set; } }
        sealed class SeedTeacher { public string email { get; set; } public string password { get; set; } public string full_name { get; set; } public List<SeedGroup> groups { get; set; } }
        sealed class SeedGroup { public string alias { get; set; } public string code { get; set; } }

        readonly object gate = new object();
        readonly List<School> schools = new List<School>();
        readonly List<Teacher> teachers = new List<Teacher>();
        readonly List<Group> groups = new List<Group>();
        readonly List<Student> students = new List<Student>();
        readonly List<Record> records = new List<Record>();

        /// <summary>Adds the schools, teachers and groups of a seed file.</summary>
        public void Seed(string json)
        {
            var seed = JsonSerializer.Deserialize<SeedFile>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            lock (gate)
            {
                foreach (SeedSchool s in seed.schools ?? new List<SeedSchool>())
                {
                    var school = new School { id = schools.Count + 1, name = s.name };
                    schools.Add(school);
                    foreach (SeedTeacher t in s.teachers ?? new List<SeedTeacher>())
                    {
                        var teacher = new Teacher { id = teachers.Count + 1, email = t.email, password = t.password, full_name = t.full_name, privilege = "teacher", organization_id = school.id };
                        teachers.Add(teacher);
                        foreach (SeedGroup g in t.groups ?? new List<SeedGroup>())
                            groups.Add(new Group { id = groups.Count + 1, alias = g.alias, code = g.code, teacher_id = teacher.id, school_id = school.id });
                    }
                }
            }
        }

        #region Students
        /// <summary>student/in (with a class code) and student/nocodein (code null).</summary>
        public IResult StudentLogin(string user_name, string password, string group_code)
        {
            lock (gate)
            {
                if (group_code != null && FindGroup(group_code) == null) return Error(404, "group_not_found");
                Student student = FindStudent(user_name);
                if (student == null) return Error(404, "student_not_found");
                if (student.password != password) return Error(401, "password");
                return Answer(new { status = "success", student = StudentJson(student) });
            }
        }

        /// <summary>student/{id}: id 0 registers a new student, a known id updates the fields sent.</summary>
        public IResult SaveStudent(int id, IFormCollection form)
        {
            string user_name = Field(form, "user_name");
            lock (gate)
            {
                Student student = id == 0 ? new Student() : students.FirstOrDefault(s => s.id == id);
                if (student == null) return Error(404, "student_not_found");
                if (id == 0 && string.IsNullOrEmpty(user_name)) return Error(422, "user_name_required");
                if (user_name != null && students.Any(s => s != student && Same(s.user_name, user_name))) return Error(409, "user_name_taken");
                if (user_name != null) student.user_name = user_name;
                student.password = Field(form, "password") ?? student.password ?? "";
                student.avatar = Field(form, "avatar") ?? student.avatar;
                if (int.TryParse(Field(form, "is_active"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int active)) student.is_active = active;
                if (id == 0)
                {
                    student.id = students.Count + 1;
                    students.Add(student);
                }
                return Answer(new { status = "success", student = StudentJson(student) });
            }
        }

        public IResult CheckUsername(string user_name)
        {
            lock (gate)
            {
                return Answer(new { status = "success", available = FindStudent(user_name) == null ? "true" : "false" });
            }
        }

        public IResult AddCoins(string student_id, string amount)
        {
            lock (gate)
            {
                Student student = FindStudent(ParseInt(student_id));
                if (student == null) return Error(404, "student_not_found");
                int? coins = ParseInt(amount);
                if (coins == null) return Error(422, "amount_required");
                student.coins += coins.Value;
                return Answer(new { status = "success", student = new { id = student.id, coins = student.coins } });
            }
        }

        public IResult SavePurchase(string student_id, string feature_index, string variation_index)
        {
            lock (gate)
            {
                Student student = FindStudent(ParseInt(student_id));
                if (student == null) return Error(404, "student_not_found");
                int? feature = ParseInt(feature_index), variation = ParseInt(variation_index);
                if (feature == null || variation == null) return Error(422, "index_required");
                if (!student.purchases.Contains((feature.Value, variation.Value))) student.purchases.Add((feature.Value, variation.Value));
                return Answer(new { status = "success" });
            }
        }

        Student FindStudent(string user_name) { return students.FirstOrDefault(s => Same(s.user_name, user_name)); }

        Student FindStudent(int? id) { return students.FirstOrDefault(s => s.id == id); }

        static object StudentJson(Student s)
        {
            return new
            {
                id = s.id,
                user_name = s.user_name,
                password = s.password,
                coins = s.coins,
                avatar = s.avatar == null ? null : new { avatar = s.avatar },
                purchases = s.purchases.Select(p => new { feature_index = p.feature, variation_index = p.variation }).ToArray()
            };
        }
        #endregion

        #region Teachers
        public IResult TeacherLogin(string email, string password)
        {
            lock (gate)
            {
                Teacher teacher = teachers.FirstOrDefault(t => Same(t.email, email));
                if (teacher == null) return Error(404, "user_not_found");
                if (teacher.password != password) return Error(401, "password");
                return Answer(new { status = "success", user = TeacherJson(teacher) });
            }
        }

        /// <summary>user/{id}: id 0 registers a new teacher (in the school organization_id names, if any), a known id updates it.</summary>
        public IResult SaveTeacher(int id, IFormCollection form)
        {
            string email = Field(form, "email");
            lock (gate)
            {
                Teacher teacher = id == 0 ? new Teacher() : teachers.FirstOrDefault(t => t.id == id);
                if (teacher == null) return Error(404, "user_not_found");
                if (id == 0 && string.IsNullOrEmpty(email)) return Error(422, "email_required");
                if (email != null && teachers.Any(t => t != teacher && Same(t.email, email))) return Error(409, "user_name_taken");
                if (email != null) teacher.email = email;
                teacher.full_name = Field(form, "full_name") ?? teacher.full_name ?? "";
                teacher.password = Field(form, "password") ?? teacher.password ?? "";
                teacher.privilege = Field(form, "privilege") ?? teacher.privilege ?? "teacher";
                int? organization = ParseInt(Field(form, "organization_id"));
                if (organization != null) teacher.organization_id = schools.Any(s => s.id == organization) ? organization.Value : 0;
                if (id == 0)
                {
                    teacher.id = teachers.Count + 1;
                    teachers.Add(teacher);
                }
                return Answer(new { status = "success", user = TeacherJson(teacher) });
            }
        }

        object TeacherJson(Teacher t)
        {
            return new
            {
                id = t.id,
                full_name = t.full_name,
                email = t.email,
                groups = groups.Where(g => g.teacher_id == t.id).Select(g => new { alias = g.alias, code = g.code }).ToArray()
            };
        }
        #endregion

        #region Progress and leaderboards
        /// <summary>student/progress: data is an AnswersList's JSON; its points are the loot of its answers.</summary>
        public IResult SaveProgress(string group_code, string data)
        {
            JsonElement root;
            try
            {
                root = JsonDocument.Parse(data ?? "").RootElement;
            }
            catch (JsonException)
            {
                return Error(422, "invalid_data");
            }
            if (root.ValueKind != JsonValueKind.Object) return Error(422, "invalid_data");
            int points = 0;
            if (root.TryGetProperty("answers", out JsonElement answers) && answers.ValueKind == JsonValueKind.Array)
                foreach (JsonElement answer in answers.EnumerateArray())
                    if (answer.ValueKind == JsonValueKind.Object && answer.TryGetProperty("loot", out JsonElement loot) && loot.TryGetInt32(out int value))
                        points += value;
            lock (gate)
            {
                Group group = FindGroup(group_code);
                if (group == null) return Error(404, "group_not_found");
                records.Add(new Record
                {
                    id = records.Count + 1,
                    group_id = group.id,
                    points = points,
                    app_game_id = Text(root, "key"),
                    lesson = Text(root, "lesson"),
                    session_hash = Text(root, "session_hash"),
                    data = data,
                    date = DateTime.UtcNow
                });
                return Answer(new { status = "success" });
            }
        }

        /// <summary>
        /// The group's results, or its school's (every group of the same school): one result per session (the records of one
        /// group sharing a session_hash, points added up; a record without a hash stands alone), for one lesson if app_game_id
        /// is given, best first.
        /// </summary>
        public IResult Leaderboard(string group_code, bool school, string app_game_id)
        {
            lock (gate)
            {
                Group group = FindGroup(group_code);
                if (group == null) return Answer(new { status = "error", response = "group_not_found" }, 404);
                var members = school && group.school_id != 0 ? groups.Where(g => g.school_id == group.school_id).ToList() : new List<Group> { group };
                var results = records
                    .Where(r => members.Any(g => g.id == r.group_id) && (app_game_id == null || r.app_game_id == app_game_id))
                    .GroupBy(r => (r.group_id, string.IsNullOrEmpty(r.session_hash) ? "#" + r.id : r.session_hash))
                    .Select(session => new { first = session.OrderBy(r => r.date).First(), points = session.Sum(r => r.points) })
                    .OrderByDescending(s => s.points).ThenByDescending(s => s.first.date)
                    .Select(s => new
                    {
                        app_game_id = s.first.app_game_id,
                        date = new { date = s.first.date.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture), timezone_type = 3, timezone = "UTC" },
                        group = members.First(g => g.id == s.first.group_id).alias,
                        lesson = s.first.lesson,
                        points = s.points
                    })
                    .ToArray();
                return Answer(new { status = "success", leaderboard = new { results = results } });
            }
        }
        #endregion

        Group FindGroup(string code) { return groups.FirstOrDefault(g => Same(g.code, code)); }

        static bool Same(string a, string b) { return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        static string Field(IFormCollection form, string key) { return form.TryGetValue(key, out var value) ? value.ToString() : null; }

        static int? ParseInt(string text)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : (int?)null;
        }

        static string Text(JsonElement root, string name)
        {
            return root.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        static IResult Answer(object body, int status = 200) { return Results.Json(body, statusCode: status); }

        static IResult Error(int status, string type) { return Results.Json(new { status = "error", type = type }, statusCode: status); }
    }
}
